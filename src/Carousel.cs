/*
 * Builds a horizontal scroll list of body or head choices and keeps one entry focused as the user
 * scrolls. Each enable flags a rebuild that Update runs on the next frame, which fills entries,
 * focuses the saved selection and snaps the ScrollRect to it. Disabling destroys every entry, so
 * the next enable starts fresh.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Carousel : MonoBehaviour {

	[SerializeField]
	private CarouselEntry entryProto;
	[SerializeField]
	private bool isBodies;
	private List<CarouselEntry> entries;

	private bool doSetup = false;
	private CarouselEntry curEntry;
	private bool isInitialized = false;
	private bool firstMove = true;

	public void AddEntry(BodyPart b) {
		CarouselEntry newEntry = entryProto.MakeCopy(b);
		entries.Add(newEntry);
	}

	public void SelectCurrentEntry() {
		curEntry.OnClick();
	}

	void OnEnable() {
		doSetup = true;
	}

	void Update() {
		if(doSetup) {
			doSetup = false;
			if(entries == null) {
				entries = new List<CarouselEntry>();
			}
			if(isBodies) {
				Body.PopulateScrollView(this);
			} else {
				Head.PopulateScrollView(this);
			}
			// This is read before the search, so populating must have added at least one entry.
			CarouselEntry firstEntry = entries[0]; //just in case we dont find anything for default

			string selectedId = isBodies ? Body.SelectedBodyId() : Head.SelectedHeadId();

			for(int i = 0; i < entries.Count; i++) {
				CarouselEntry entry = entries[i];
				if(entry.part.Id() == selectedId) {
					curEntry = entry;
					entry.Focus(false);
					// Maps the index to a 0..1 scroll position; a lone entry sits at 0.
					float norm = entries.Count > 1 ? ((float)i)/(entries.Count - 1) : 0f;
					StartCoroutine(SnapTo(norm));
					return;
				}
			}
			// With no saved match, the first entry is focused and the ratchet sound plays.
			firstEntry.Focus(true);
			curEntry = firstEntry;
			StartCoroutine(SnapTo(0f));
		}
	}

	void OnDisable() {
		if(entries == null) {
			return;
		}
		foreach(CarouselEntry entry in entries) {
			Destroy(entry.gameObject); //Clear the old entries
		}
		entries.Clear();
	}

	public void OnCarouselMoved(Vector2 pos) {
		if(entries == null || entries.Count == 0) {
			return;
		}
		pos.x = Mathf.Max(Mathf.Min(1f, pos.x), 0f);
		// The clamped x is scaled to an index and rounded; with 5 entries, x = 0.6 gives 2.4,
		// which picks entries[2].
		CarouselEntry entry = entries[(int)Mathf.Round(pos.x * (entries.Count - 1))];
		if(entry != curEntry) {
			if(curEntry != null) {
				curEntry.UnFocus();
			}
			curEntry = entry;
			curEntry.Focus();
		}
	}

	IEnumerator SnapTo(float x) {
		// The scroll position is set only after the current frame ends.
		yield return new WaitForEndOfFrame();
		transform.GetComponentInParent<ScrollRect>().horizontalNormalizedPosition = x;
	}
}
