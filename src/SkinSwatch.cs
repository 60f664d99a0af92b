/// <summary>
/// Skin tones; the values index BodyPart's skin colours.
/// </summary>
public enum SkinSwatch
{
	PALE,
	YELLOW,
	TAN,
	DARK
}
