/// <summary>
/// Shares string constants through a nested class; ToggleUI maps Off to 0 and On to 1.
/// </summary>
public class Declaration
{
    public class Strings
    {
        public const string CONTROL_PAD = "ControlPad";
        public const string MAGNIFYING = "Magnifying";
        public const string SFX_PIXEL_SELECT = "PixelSelect";
    }
}

public enum ToggleUI { Off, On }
