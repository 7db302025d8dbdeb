/// <summary>
/// The graphic levels of the settings menu. GameSettingsInstance saves them in lowercase.
/// </summary>
public enum GraphicType
{
    Low,
    Medium,
    High
}
