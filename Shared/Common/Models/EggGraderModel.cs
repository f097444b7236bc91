using CommunityToolkit.Mvvm.ComponentModel;
using Shared.Data.Entities;

namespace Shared.Common.Models;

/// <summary>
/// Observable wrapper of the terminal's egg grader.
/// </summary>
public class EggGraderModel(EggGrader entity) : ObservableObject
{
    public EggGrader GetEntity() => entity;
}
