/*
 * Builds the 3D preview character for the character menu and keeps the swatch buttons and their
 * highlights in step with it. SetupMenuCharacter reads the selected head and body ids and rebuilds
 * both parts only when an id changed or a part is missing. It then applies the saved swatches and
 * calls SetSwatchColors to recolour the UI. The three *SwatchPressed handlers change a part, store
 * the new selection and move the matching highlight. Awake stores the instance in a static field
 * so other code can reach it through Instance().
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuChar : MonoBehaviour {

    private Body body;
    private Head head;
    /// <summary>
    /// Ids from the last build. SetupMenuCharacter compares against them to skip rebuilding when
    /// nothing changed.
    /// </summary>
    private string lastBodyid;
    private string lastHeadid;

    /// <summary>
    /// Images are indexed by swatch number: SetSwatchColors gives image i swatch colour i, and each
    /// highlight is moved onto the selected index.
    /// </summary>
    [SerializeField] private Image[] headSwatches;
    [SerializeField] private Image[] bodySwatches;
    [SerializeField] private Image[] skinSwatches;
    [SerializeField] private Image headHighlight;
    [SerializeField] private Image bodyHighlight;
    [SerializeField] private Image skinHighlight;

    /// <summary>
    /// Set in Awake, so the most recently awakened MenuChar is the one Instance() returns.
    /// </summary>
    private static MenuChar menuChar;

    public static MenuChar Instance()
    {
        return menuChar;
    }

    private void Awake()
    {
        menuChar = this;
    }

    void Start () {
        SetupMenuCharacter();
    }
	
    
    public void SetupMenuCharacter()
    {
        // Read before any rebuild so the first build can be told apart from later ones for the
        // turn below.
        bool didNotExist = body == null;

        string bodyid = Body.SelectedBodyId();
        string headid = Head.SelectedHeadId();

        // Returns early only when both ids match and both parts still exist, so a destroyed part
        // forces a rebuild even with unchanged ids.
        if (lastBodyid == bodyid && lastHeadid == headid && body != null && head != null)
        {
            return;
        }

        // The old facing is kept across rebuilds, so swapping a head or body doesn't reset the
        // preview's rotation.
        Vector3 saveBodyDir = body != null ? body.transform.forward : Vector3.forward;
        Vector3 saveHeadDir = head != null ? head.transform.forward : Vector3.forward;

        if (body != null) { Destroy(body.gameObject); }
        if (head != null) { Destroy(head.gameObject); }

        body = Body.Create(bodyid);
        body.transform.position = transform.position;
        body.transform.parent = gameObject.transform;
        body.transform.forward = saveBodyDir;

        head = Head.Create(headid);
        // The head is placed on the body's headPivot and parented to it, so it follows the body
        // from then on.
        head.transform.position = body.headPivot.position;
        head.transform.forward = saveHeadDir;
        head.transform.parent = body.headPivot;
        body.transform.localScale = new Vector3(1, 1, 1);

        // Only the first build turns the body -90 degrees about its up axis; later builds reuse
        // the saved facing instead.
        if (didNotExist)
        {
            body.transform.Rotate(body.transform.up, -90.0f);
        }

        body.ChangeSwatch(Body.SelectedBodySwatchId());
        head.ChangeSwatch(Head.SelectedHeadSwatchId());
        body.ChangeSkinSwatch(BodyPart.SelectedSkinSwatchId());
        head.ChangeSkinSwatch(BodyPart.SelectedSkinSwatchId());

        // A skin-overriding head replaces the body's skin with the head's selected swatch colour
        // rather than the skin swatch, and the body's dontChangeSkinOnStart flag is set.
        if (head.DoesOverrideSkin())
        {
            body.ChangeSkinColor(head.GetSwatchColor(Head.SelectedHeadSwatchId()));
            body.dontChangeSkinOnStart = true;
        }

        // Runs after every swatch is applied, so the highlights read the parts' current swatch
        // indices.
        SetSwatchColors();

        lastBodyid = bodyid;
        lastHeadid = headid;
    }

    public void SetSwatchColors()
    {
        // The loop count comes from the UI array, not from the head.
        for (int i = 0; i < headSwatches.Length; ++i)
        {
            headSwatches[i].color = head.GetSwatchColor(i);
        }

        // A part that can't be coloured gets a fully transparent highlight (alpha 0) instead of
        // being disabled.
        if (head.IsColorable())
        {
            headHighlight.color = Color.white;
        }
        else
        {
            headHighlight.color = new Color(0, 0, 0, 0);
        }

        for (int i = 0; i < bodySwatches.Length; ++i)
        {
            bodySwatches[i].color = body.GetSwatchColor(i);
        }

        if (body.IsColorable())
        {
            bodyHighlight.color = Color.white;
        }
        else
        {
            bodyHighlight.color = new Color(0, 0, 0, 0);
        }

        // Skin swatches show colours only when either part takes skin colour and the head doesn't
        // override skin. Otherwise all skin images and the skin highlight go transparent.
        if (body.IsSkinColorable() || head.IsSkinColorable())
        {
            if (!head.DoesOverrideSkin())
            {
                for (int i = 0; i < skinSwatches.Length; ++i)
                {
                    skinSwatches[i].color = BodyPart.GetSkinSwatchColor(i);
                    skinHighlight.color = Color.white;
                }
            }
            else
            {
                for (int i = 0; i < skinSwatches.Length; ++i)
                {
                    skinSwatches[i].color = new Color(0, 0, 0, 0);
                    skinHighlight.color = new Color(0, 0, 0, 0);
                }
            }
        }
        else
        {
            for (int i = 0; i < skinSwatches.Length; ++i)
            {
                skinSwatches[i].color = new Color(0, 0, 0, 0);
                skinHighlight.color = new Color(0, 0, 0, 0);
            }
        }

        // Each highlight moves to the anchored position of the selected swatch image. The skin
        // highlight follows the body's skin swatch, not the head's.
        bodyHighlight.rectTransform.anchoredPosition = bodySwatches[body.GetSwatch()].rectTransform.anchoredPosition;
        headHighlight.rectTransform.anchoredPosition = headSwatches[head.GetSwatch()].rectTransform.anchoredPosition;
        skinHighlight.rectTransform.anchoredPosition = skinSwatches[body.GetSkinSwatch()].rectTransform.anchoredPosition;
    }

    public void BodySwatchPressed(int i)
    {
        body.ChangeSwatch(i);
        Body.SetSelectedBodySwatch(i);
        bodyHighlight.rectTransform.anchoredPosition = bodySwatches[body.GetSwatch()].rectTransform.anchoredPosition;
    }

    public void HeadSwatchPressed(int i)
    {
        head.ChangeSwatch(i);
        Head.SetSelectedHeadSwatch(i);
        headHighlight.rectTransform.anchoredPosition = headSwatches[head.GetSwatch()].rectTransform.anchoredPosition;

        // For a skin-overriding head, picking a head colour also recolours the body's skin, as
        // SetupMenuCharacter does.
        if (head.DoesOverrideSkin())
        {
            body.ChangeSkinColor(head.GetSwatchColor(i));
        }
    }

    public void SkinSwatchPressed(int i)
    {
        // Skin is applied to both parts, then the highlight position is read back from the body.
        head.ChangeSkinSwatch(i);
        body.ChangeSkinSwatch(i);
        BodyPart.SetSelectedSkinSwatch(i);
        skinHighlight.rectTransform.anchoredPosition = skinSwatches[body.GetSkinSwatch()].rectTransform.anchoredPosition;
    }
}
