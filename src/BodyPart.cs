using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A cosmetic part. Its id doubles as the PlayerPrefs key for its unlock flag, and its swatch list
/// picks which entries of the shared colour tables it may wear.
/// </summary>
public class BodyPart : MonoBehaviour {

	[SerializeField]
	protected string id;
	public bool unlisted = false;
	[SerializeField]
	private ColorSwatch[] swatch;
	[SerializeField]
	private Renderer[] colorObjs;
	[SerializeField]
	private Renderer[] skinObjs;
	[SerializeField]
	private bool overrideGibsColor;
	[SerializeField]
	private Color gibsColor;
	[SerializeField]
	private bool skinGibs;
	/// <summary>
	/// Index into this part's own swatch list, not into the shared colour table.
	/// </summary>
	protected int swatchId; //Cached version of the index of the color swatch
	protected int skinSwatchId; //Cached version of the index of the skin color swatch
	protected bool unlocked; //Grabbed in Start()
	/// <summary>
	/// These statics are rebuilt by every instance's Awake. Static methods that read them fail
	/// until at least one BodyPart has woken.
	/// </summary>
	private static SkinSwatch[] skinSwatch;
	private static Color[] swatches;
	private static Color[] skinSwatches;
	
	public bool dontChangeSkinOnStart = false;

	void Awake(){

		//START COLOR SWATCHES
		swatches = new Color[17];
		swatches[0] = new Color(0.82f, 0.82f, 0.82f); //White
		swatches[1] = new Color(0.3f, 0.3f, 0.3f); //Black
		swatches[5] = new Color(0.34f, 0.47f, 0.03f); //Green 
		swatches[3] = new Color(0.81f, 0.16f, 0.12f); //Red
		swatches[2] = new Color(0.29f, 0.38f, 0.77f); //Blue
		swatches[4] = new Color(0.84f, 0.77f, 0.21f); //Yellow
		swatches[12] = new Color(146f/255, 53f/255, 32f/255); //Brown
		swatches[6] = new Color(0.5f, 0.5f, 0.5f); //Gray
		swatches[7] = new Color(1f, 0.18f, 0.77f);// Hot Pink
		swatches[8] = new Color(0f, 0.74f, 1f); //Sky Blue
		swatches[9] = new Color(0.36f, 0.74f, 0.81f); //Teal / turquoise
		swatches[10] = new Color(128f/255, 92f/255, 15f/255); //Bronze
		swatches[11] = new Color(151f/255, 152f/255, 60f/255); //Olive
		swatches[13] = new Color(79f/255, 110f/255, 120f/255); //Slate Blue
		swatches[14] = new Color(83f/255, 67f/255, 90f/255); //Purple
		swatches[15] = new Color(210f/255, 134f/255, 177f/255); //Pink
		swatches[16] = new Color(0f/255, 0f/255, 0f/255); //Reserved for dev / debugging
		//END COLOR SWATCHES

		//START SKIN SWATCHES
		skinSwatches = new Color[4];
		skinSwatches[0] = new Color(234f/255, 189f/255, 157f/255); //Peach / Light Skin
		skinSwatches[2] = new Color(203f/255, 132f/255, 66f/255); //Tan / Medium Skin
		skinSwatches[3] = new Color(83f/255, 61f/255, 50f/255); //Dark Skin
		skinSwatches[1] = new Color(227f/255, 194f/255, 124f/255); //Yellow
		//END SKIN SWATCHES

		skinSwatch = new SkinSwatch[4];
		skinSwatch[0] = SkinSwatch.PALE;
		skinSwatch[1] = SkinSwatch.YELLOW;
		skinSwatch[2] = SkinSwatch.TAN;
		skinSwatch[3] = SkinSwatch.DARK;
	}

	void Start(){
		// A missing key and any value other than 1 both count as locked.
		if(PlayerPrefs.HasKey(id)){
			unlocked = PlayerPrefs.GetInt(id) == 1; // 1 == unlocked !!!NOTE WE SHOULD NOT BE USING INT FOR BOOL, BUT WHATEVER!!!
		} else{
			unlocked = false;
		}
		// Applies the cached swatch indices. These start at 0 unless something set them before
		// Start ran.
		ChangeColor(GetSwatch());
		if(dontChangeSkinOnStart == false) {
			ChangeSkinColor(GetSkinSwatch());
		}
	}

	/// <summary>
	/// Falls back to 0 (pale) when the player has never chosen a skin tone.
	/// </summary>
	public static int SelectedSkinSwatchId(){
		if(PlayerPrefs.HasKey("skinSwatch")){
			return PlayerPrefs.GetInt("skinSwatch");
		}
		return 0; //Pale
	}

	public static Color SelectedSkinColor() {
		// This throws if the stored index is 4 or higher, because SetSelectedSkinSwatch does no
		// range check.
		return skinSwatches[SelectedSkinSwatchId()];
	}

	/// <summary>
	/// Ids that the random pickers and AreAllUnlocked leave out.
	/// </summary>
	private static string[] randomBlacklist =  new string[] {"mcbody", "aiBody", "mchead", "aiHead"};

	public bool IsSkinColorable() {
		return skinObjs.Length > 0;
	}

	public bool IsColorable() {
		return colorObjs.Length > 0;
	}

	public static void SetSelectedSkinSwatch(int i){
		PlayerPrefs.SetInt("skinSwatch", i);
	}

	/// <summary>
	/// Picks any non-blacklisted part, locked or not. It throws if every part is blacklisted, since
	/// Random.Range(0, 0) returns 0 and indexes[0] does not exist.
	/// </summary>
	public static BodyPart CreateRandom(){
		BodyPart newPart = null;
        Object[] allParts = Resources.LoadAll("Prefabs/BodyParts", typeof(BodyPart));
        List<int> indexes = new List<int>();
        List<string> blacklisted = new List<string>(randomBlacklist);
		for(int i = 0; i < allParts.Length; i++){
			if(!blacklisted.Contains(((BodyPart)allParts[i]).id)){
				indexes.Add(i);
			}
		}
		newPart = Instantiate(allParts[indexes[Random.Range(0, indexes.Count)]]) as BodyPart;
        Resources.UnloadUnusedAssets();
		newPart.name = "RandomBodyPart";
        return newPart;
	}

	/// <summary>
	/// Like CreateRandom, but only from parts still locked. It returns null when none are left, so
	/// callers must check.
	/// </summary>
	public static BodyPart CreateUniqueRandom() {
		BodyPart newPart = null;
        Object[] allParts = Resources.LoadAll("Prefabs/BodyParts", typeof(BodyPart));
        List<int> indexes = new List<int>();
        List<string> blacklisted = new List<string>(randomBlacklist);
        for (int i = 0; i < allParts.Length; i++) {
			if(!blacklisted.Contains(((BodyPart)allParts[i]).id) && !BodyPart.IsUnlocked(((BodyPart)allParts[i]).id)){
                indexes.Add(i);
			}
		}
		if(indexes.Count == 0) {
			return null;
		}
		newPart = Instantiate(allParts[indexes[Random.Range(0, indexes.Count)]]) as BodyPart;
        Resources.UnloadUnusedAssets();
		newPart.name = "RandomBodyPart";
        return newPart;
	}

	/// <summary>
	/// True when every non-blacklisted part is unlocked.
	/// </summary>
	public static bool AreAllUnlocked(){
        Object[] allParts = Resources.LoadAll("Prefabs/BodyParts", typeof(BodyPart));
        List<string> blacklisted = new List<string>(randomBlacklist);
        for (int i = 0; i < allParts.Length; i++) {
			if(!blacklisted.Contains(((BodyPart)allParts[i]).id) && !BodyPart.IsUnlocked(((BodyPart)allParts[i]).id)){
				return false;
			}
		}
        return true;
	}

	public string Id(){
		return id;
	}

	public bool IsUnlocked(){
		return IsUnlocked(id);
	}

	public static bool IsUnlocked(string id) {
		if(PlayerPrefs.HasKey(id)) {
			return PlayerPrefs.GetInt(id) == 1; // 1 == unlocked !!!NOTE WE SHOULD NOT BE USING INT FOR BOOL, BUT WHATEVER!!!
		} else{
			return false;
		}
	}

	public void Unlock(){
		unlocked = true;
		PlayerPrefs.SetInt(id, 1);
		UnlockAchievementCheck();
	}

    /// <summary>
    /// This counts unlisted-excluded parts, while the blacklist is ignored here. The FASHION
    /// achievement is requested on each unlock once 10 or more are owned, so repeat requests are
    /// expected.
    /// </summary>
    private void UnlockAchievementCheck() {
        int ct = 0;
        Object[] allParts = Resources.LoadAll("Prefabs/BodyParts", typeof(BodyPart));
        foreach (BodyPart b in allParts) {
            if (!b.unlisted && PlayerPrefs.HasKey(b.id) && PlayerPrefs.GetInt(b.id) == 1) {
                ct++;
            }
        }
        Resources.UnloadUnusedAssets();
        if (ct >= 10) {
            GameServiceManager.Instance.UnlockAchievement(AchievementType.FASHION);
        }
    }

    public virtual bool Select(){
		return false;
	}

	public void ChangeSwatch(int i){
		// Out-of-range indices are ignored and leave the cached swatchId unchanged. A negative
		// index is not guarded.
		if(i >= swatch.Length){
			return;
		}
		ChangeColor(i);
		swatchId = i;
	}

	private void ChangeColor(int i){
		if(i >= swatch.Length){
			return;
		}
		foreach(Renderer r in colorObjs){ //Iterates through the list of renderers for us to tint
			// Two-step lookup: local swatch index to ColorSwatch enum to colour. For example, if
			// swatch[i] casts to 3, the colour is swatches[3], which is red.
			r.material.color = swatches[(int)swatch[i]]; //Gets the color based on the swatch given
		}
	}

	public void ChangeSkinSwatch(int i){
		if(i >= skinSwatch.Length){
			return;
		}
		ChangeSkinColor(i);
		skinSwatchId = i;
	}

	private void ChangeSkinColor(int i){
		if(i >= skinSwatch.Length){
			return;
		}
		foreach(Renderer r in skinObjs){ //Iterates through the list of renderers for us to tint
			r.material.color = skinSwatches[(int)skinSwatch[i]]; //Gets the color based on the swatch given
		}
	}

	public void ChangeSkinColor(Color c) {
		foreach(Renderer r in skinObjs){ //Iterates through the list of renderers for us to tint
			r.material.color = c;
		}
	}

	public static Color GetSkinSwatchColor(int i){
		// An out-of-range index gives fully transparent black rather than throwing.
		if(skinSwatch.Length > i){
			return skinSwatches[(int)skinSwatch[i]];
		}
		return new Color(0f,0f,0f,0f);
	}

	public virtual Color GetSwatchColor(int i){
		if(swatch.Length > i){
			return swatches[(int)swatch[i]];
		}
		return new Color(0f,0f,0f,0f);
	}

	public int GetSwatch(){
		return swatchId;
	}

	public int GetSkinSwatch(){
		return skinSwatchId;
	}

	public Color GetGibsColor() {
		// The skin flag takes priority over the override colour, which takes priority over the
		// current swatch.
		if(skinGibs) {
			return SelectedSkinColor();
		} else if(overrideGibsColor) {
			return gibsColor;
		} else {
			return GetSwatchColor(GetSwatch());
		}
	}

	public void StopAnimations(){
		Animator a = gameObject.GetComponent<Animator>();
		if(a != null){
			a.enabled = false;
		}
	}
}
