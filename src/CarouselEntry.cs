/*
 * Shows one choosable part inside the carousel and animates it when focused. A prototype clones
 * itself for each part through MakeCopy. Focus and UnFocus grow or restore the part, shift its z
 * depth, and set the label and buttons for the equip, price or network-problem state. OnClick
 * either equips the part or starts a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarouselEntry : MonoBehaviour {

	public Transform contentPos;
	public BodyPart part;
	public Text text; //Assigned in the prototype
	public GameObject priceButton; //Assigned in the prototype
	public GameObject networkProbText; //Assigned in the prototype
	public GameObject lockImage;

	
	private Quaternion originalRot;
	private Vector3 originalScale;
	private Vector3 contentScaleTarget;
	private float originalDepth;

	/// <summary>
	/// Captures the resting scale, z depth and rotation that UnFocus and SetRot return to.
	/// </summary>
	void Awake() {
		originalScale = contentPos.localScale;
		contentScaleTarget = originalScale;
		originalDepth = contentPos.position.z;
		originalRot = contentPos.rotation;
	}

	void Update() {
		if(contentPos.localScale != contentScaleTarget) {
			// Moves the scale vector at most 20 units per second toward its target.
			contentPos.localScale = Vector3.MoveTowards(contentPos.localScale, contentScaleTarget, Time.deltaTime * 20);
		}
	}

	public CarouselEntry MakeCopy(BodyPart bp) {
		CarouselEntry instance = (Instantiate(gameObject) as GameObject).GetComponent<CarouselEntry>();
		instance.part = bp;
		instance.part.transform.position = instance.contentPos.position;
		instance.part.transform.parent = instance.contentPos;
		instance.transform.SetParent(transform.parent, true);
		instance.transform.localPosition = transform.localPosition;

		if(instance.part is Body) {
			instance.part.transform.Rotate(instance.part.transform.up, 180);
		}
		instance.part.StopAnimations();
		// Copies use the prototype's Text and price button, so every entry writes to the same
		// label and button.
		instance.text = text;
		instance.priceButton = priceButton;
		instance.gameObject.SetActive(true);
		return instance;
	}

	public void Focus(bool playSound = true) {
		contentScaleTarget = originalScale * 2;
		contentPos.position = new Vector3(contentPos.position.x, contentPos.position.y, originalDepth - 10);
		if(part.IsUnlocked()) {
			priceButton.SetActive(true);
			networkProbText.SetActive(false);
			text.text = "EQUIP"; //ACTUALLY should be EQUIPPED, but i dont know how to make it do that without making this less generic
			lockImage.SetActive(false);
		} else {
			lockImage.SetActive(true);
			// Prices come from the store only once IAPManager has initialized; otherwise the
			// network-problem text is shown instead.
			if(IAPManager.Instance().IsInited()){
				text.text = IAPManager.Instance().GetProductPrice(part.Id());
				priceButton.SetActive(true);
				networkProbText.SetActive(false);
			} else {
				priceButton.SetActive(false);
				text.text = string.Empty;
				networkProbText.SetActive(true);
			}
		}
		if(playSound) {
			SoundManager.PlaySound2D(GameSound.Menu_Ratchet, 1.0f);
		}
	}

	public void UnFocus() {
		contentScaleTarget = originalScale;
		contentPos.position = new Vector3(contentPos.position.x, contentPos.position.y, originalDepth);
	}

	public void OnClick() {
		// When Select returns true the part is equipped without a purchase, and the saved swatch
		// resets to 0 before the menu character is rebuilt.
		bool freeUnlock = part.Select();
		if(freeUnlock) {
			if(part is Head) {
				Head.SetSelectedHeadSwatch(0);
			} else {
				Body.SetSelectedBodySwatch(0);
			}
			MenuChar.Instance().SetupMenuCharacter();
		} else {
			IAPManager.callbackObj = this;
			IAPManager.Instance().PurchaseProduct(part.Id());
		}
	}

	public void Unlock() {
		part.Unlock();
		priceButton.SetActive(true);
		networkProbText.SetActive(false);
		text.text = "EQUIP"; //ACTUALLY should be EQUIPPED, but i dont know how to make it do that without making this less generic
		PlayerPrefs.SetInt(part.Id(), 1);
	}

	public void SetRot(float angle){
		// Yaw is applied on top of the original rotation, so angle is absolute and not added to
		// earlier calls.
		contentPos.rotation = Quaternion.Euler(0, angle, 0) * originalRot;
	}
}
