/*
 * Animates collectible coins and keeps a shared static tally. Coins grow in and out through
 * toggleCoin, and non-UI coins have a timed removal. When the train's front enters an active coin,
 * its sound plays, count rises, and every Text under "Money" shows the new count with a pulse.
 * catchCoin then shrinks the coin and pulses "GUICoin", and resetCounter saves count into
 * lastCount and resets the display to "0".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class coinScript : MonoBehaviour {

	public static GameObject coinCount = null;

	public bool active, isUI;
	private float yRotation = 5;
	public static int count, lastCount;

	void Start () {

		hide();

	}


	void Update() {

		// UI coins keep spinning even while play is stopped.
		if (Engine.isPlaying || isUI)
			transform.RotateAround(transform.position, Vector3.up, yRotation); // ROTAÇÃO

	}

	public void autoDestroy() {
		if(active) {
			// Passing only scale leaves velocity at its default, and because active is true this
			// call takes the shrink branch.
			toggleCoin(scale:20);
		}
	}

	public void toggleCoin(float scale = 20, float velocity = .2f) {

		if(!active) {
			active = true;
			show();
			Sequence scalingSeq = DOTween.Sequence();
			scalingSeq.Append(transform.DOScale(scale+5, .3f)).Append(transform.DOScale(scale, .3f));
			// A removal still pending from the coin's last showing is dropped first.
			CancelInvoke("autoDestroy");
			if(!isUI)
				Invoke("autoDestroy", 2.4f/velocity);

		}
		else {
			
			active = false;
			Sequence scalingSeq = DOTween.Sequence();
			scalingSeq.Append(transform.DOScale(scale+5, .3f)).Append(transform.DOScale(0, .3f)).OnComplete(hide);


		}

	}

	void hide() {

		this.GetComponent<MeshRenderer>().enabled = false;
		this.GetComponent<BoxCollider>().enabled = false;
		
	}

	void show() {

		this.GetComponent<MeshRenderer>().enabled = true;
		this.GetComponent<BoxCollider>().enabled = true;

	}

	void catchCoin() {
		
		// Guards against counting the end animation twice.
		if(active) {


			active = false;
			Sequence scalingSeq = DOTween.Sequence();
			// This is faster than the toggle shrink: 0.1 s up to 25, then 0.2 s down to zero.
			scalingSeq.Append(transform.DOScale(25, .1f)).Append(transform.DOScale(0, .2f)).OnComplete(hide);

			GameObject uiMoney = GameObject.Find("GUICoin");

			scalingSeq = DOTween.Sequence();
			scalingSeq.Append(uiMoney.transform.DOScale(50, .3f)).Append(uiMoney.transform.DOScale(30, .3f));
		}

	}

	private void OnTriggerEnter(Collider coll) {

		// A coin already caught or going away counts no more while it shrinks.
		if(coll.gameObject.name == "TrainFrontal" && active) {

			GetComponent<AudioSource>().Play();

			count++;

			foreach (Text gui_comp in GameObject.Find("Money").GetComponentsInChildren<Text>()) {
				gui_comp.text = count.ToString();
				Sequence scalingSeq = DOTween.Sequence();
				scalingSeq.Append(gui_comp.transform.DOScaleY(1.5f, .3f)).Append(gui_comp.transform.DOScaleY(1f, .3f));
			}

			catchCoin();

		}

	}

	public static void resetCounter() {
		// lastCount keeps the finished round's tally before count is zeroed.
		lastCount = count;
		count = 0;

		foreach (Text gui_comp in GameObject.Find("Money").GetComponentsInChildren<Text>()) {
			gui_comp.text = "0";
			Sequence scalingSeq = DOTween.Sequence();
			scalingSeq.Append(gui_comp.transform.DOScaleY(1.5f, .3f)).Append(gui_comp.transform.DOScaleY(1f, .3f));
		}
	}


}
