/// <summary>
/// Share targets, valued 0 to 2; NONE is the default value.
/// </summary>
public enum ShareType
{
	NONE,
	FACEBOOK,
	TWITTER
}
