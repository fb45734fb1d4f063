/// <summary>
/// Every panel UIManager can open; Config/UIPanelType maps each one to its prefab under Resources.
/// </summary>
public enum UIPanelType
{
    MainMenu,
    MainLoading,
    Loading,
    Home,
    FurnitureUnlock,
    Award,
    Grade,
    Task,
    Seting,
    Gift,
    MainHint,
    Shop,
    Exit,
    NetworkError
}
