using CommunityToolkit.Mvvm.ComponentModel;

namespace Backoffice.UI.ViewModels;

/// <summary>
/// The view model of VehicleIndexWindow, which binds none of its members yet.
/// </summary>
public partial class VehicleIndexVM : ObservableObject
{
}
