/*
 * Shows and hides a rail by tweening its Y scale with DOTween and switching every child
 * MeshRenderer on or off. It starts hidden, and each toggleRail call flips railOn after killing
 * the previous sequence.
 */
using UnityEngine;
using DG.Tweening;


public class ToggleRail : MonoBehaviour {

	
	public bool railOn;
	Sequence scalingSeq;

	void Start () {

		hide();
		
	}

	public void toggleRail() {

		// The last toggle's animation stops first, so a hide still running can't hide a rail
		// turned on again.
		if(scalingSeq != null)
			scalingSeq.Kill();

		// When the rail is on, a short Y punch plays and then a shrink to zero; the renderers go
		// off only when that completes, so the rail stays visible while it shrinks.
		if(railOn) {

			scalingSeq = DOTween.Sequence();
			scalingSeq.Append(transform.DOPunchScale (new Vector3 (0, 0.5f, 0), 0.1f, 8, 1f)).Append(transform.DOScaleY(0f, 0.3f)).OnComplete(hide);

			railOn = false;
		}
		else {
			
			show();

			scalingSeq = DOTween.Sequence();
			scalingSeq.Append(transform.DOScaleY(1f, 0.3f)).Append(transform.DOPunchScale (new Vector3 (0, 0.5f, 0), 0.1f, 8, 1f));

			railOn = true;

		}


	}


    void hide() {

		foreach(MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {

			mr.enabled = false;

		}

	}

	void show() {

		foreach(MeshRenderer mr in GetComponentsInChildren<MeshRenderer>()) {

			mr.enabled = true;

		}

	}



}
