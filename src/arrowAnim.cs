/*
 * Pulses an arrow along its Z scale. Active shows the arrow, slides it down and starts a beat
 * every 0.6 s, then calls itself after 1.5 s to slide the arrow back, shrink Z to zero and hide
 * it.
 */
using UnityEngine;
using DG.Tweening;

public class arrowAnim : MonoBehaviour {

	private bool activated;
	private Sequence arrowBeat; 

	void Start () {

		// Z scale starts at zero, so the arrow stays flat until the first beat grows it.
		Vector3 aux = transform.localScale;
		aux.z = 0;
		transform.localScale = aux;
		hide();
		
	}
	
	void Update () {
		
	}

	public void Active() {
		if(!activated) {

			show();
			activated = true;
			transform.DOLocalMoveY(-3f, .2f);
			InvokeRepeating("beat", 0, .6f);
			// This self-call lands in the else branch because activated is now true, which gives
			// beats at 0, 0.6 and 1.2 s.
			Invoke("Active", 1.5f);
		}
		else {
			activated = false;
			CancelInvoke("beat");
			transform.DOLocalMoveY(-5.2f, .2f);
			Sequence scalingSeq = DOTween.Sequence();
			scalingSeq.Append(transform.DOScaleZ(0f, 0.3f)).OnComplete(killBeat);
		}
	}

	void beat() {
		
		if(activated) {
			arrowBeat = DOTween.Sequence();
			arrowBeat.Append(transform.DOScaleZ(30, .3f)).Append(transform.DOScaleZ(15, .3f));
		}
		

	}

    void killBeat() {
		arrowBeat.Kill();
		hide();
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
