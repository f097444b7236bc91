// Stand-in for the CloneExtensions package, which NuGet does not serve here: only the member the
// code calls, written from its caller.
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace CloneExtensions;

/// <summary>
/// Deep copies of object graphs.
/// </summary>
public static class ObjectCloneExtensions
{
    private const BindingFlags InstanceFields =
        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    private static readonly ConcurrentDictionary<Type, bool> CopiedAsIsCache = new();

    /// <summary>
    /// A deep copy of <paramref name="source"/> and everything it refers to. An object reached
    /// twice is copied once, so shared and cyclic references stay shared and cyclic in the copy.
    /// Strings, primitives, enums and value types without references are kept as they are; arrays
    /// (of one dimension) and lists are copied element by element; any other object is created without running a
    /// constructor and gets a copy of every instance field, private and inherited ones included.
    /// </summary>
    /// <returns>The copy, or null when <paramref name="source"/> is null.</returns>
    public static T GetClone<T>(this T source) =>
        (T)Clone(source, new Dictionary<object, object>(ReferenceEqualityComparer.Instance))!;

    private static object? Clone(object? source, Dictionary<object, object> copies)
    {
        // Types and delegates are not data: the copy shares them.
        if (source is null or string or Type or Delegate || IsCopiedAsIs(source.GetType()))
        {
            return source;
        }
        if (copies.TryGetValue(source, out var existing))
        {
            return existing;
        }

        return source switch
        {
            Array array => CloneArray(array, copies),
            IList list when CanRebuild(list) => CloneList(list, copies),
            _ => CloneFields(source, copies),
        };
    }

    private static Array CloneArray(Array source, Dictionary<object, object> copies)
    {
        var copy = (Array)source.Clone();
        copies[source] = copy;
        for (var i = 0; i < source.Length; i++)
        {
            copy.SetValue(Clone(source.GetValue(i), copies), i);
        }
        return copy;
    }

    private static IList CloneList(IList source, Dictionary<object, object> copies)
    {
        var copy = (IList)Activator.CreateInstance(source.GetType())!;
        copies[source] = copy;
        foreach (var item in source)
        {
            copy.Add(Clone(item, copies));
        }
        return copy;
    }

    private static object CloneFields(object source, Dictionary<object, object> copies)
    {
        var type = source.GetType();
        var copy = RuntimeHelpers.GetUninitializedObject(type);
        if (!type.IsValueType)
        {
            copies[source] = copy;
        }
        for (var t = type; t is not null; t = t.BaseType)
        {
            foreach (var field in t.GetFields(InstanceFields))
            {
                field.SetValue(copy, Clone(field.GetValue(source), copies));
            }
        }
        return copy;
    }

    /// <summary>
    /// A list is rebuilt by adding copied items to a new instance when it can grow and its type has
    /// a parameterless constructor; other lists are copied field by field.
    /// </summary>
    private static bool CanRebuild(IList list) =>
        !list.IsReadOnly && !list.IsFixedSize && list.GetType().GetConstructor(Type.EmptyTypes) is not null;

    /// <summary>
    /// True for primitives, enums, pointers, and value types whose fields are all such types
    /// (decimal, DateTime, Guid, ...): a copy of their bits is a full copy.
    /// </summary>
    private static bool IsCopiedAsIs(Type type) =>
        CopiedAsIsCache.GetOrAdd(type, static t =>
            t.IsPrimitive || t.IsEnum || t.IsPointer ||
            (t.IsValueType && t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .All(f => IsCopiedAsIs(f.FieldType))));
}
