/// <summary>
/// Lists color swatches; COUNT, placed last, equals the swatch count, 17.
/// </summary>
public enum ColorSwatch
{
	WHITE,
	CHARCOAL,
	BLUE,
	RED,
	YELLOW,
	GREEN,
	GREY,
	HOTPINK,
	HOTBLUE,
	AQUA,
	A_BROWN,
	A_GREEN,
	A_RED,
	A_BLUE,
	A_PURPLE,
	A_PINK,
	BLACK,
	COUNT,
}
