/// <summary>
/// The screen a scene opens with; handed to GenericInterfaceController.AllWasLoaded.
/// </summary>
public enum InterfacesName
{
    UpgradeScreen,
    InGame
}
