/*
 * Animates a rotating bomb in and out of view and ends the round when the train's front hits it.
 * toggleBomb alternates between growing the bomb in and shrinking it out, and a non-UI bomb
 * removes itself after 2.4/velocity seconds. A hit clears Engine.isPlaying, shrinks the pause
 * button, calls resetDifficulty on every other "train"-tagged object and spawns an explosion that
 * is destroyed after 3 s.
 */
using UnityEngine;
using DG.Tweening;

public class bombScript : MonoBehaviour {

	public bool active, isUI;
	private float yRotation = 5;
	public GameObject explosionPrefab;
	public int globalPosition;

	void Start () {

		hide();

	}


	void Update() {

		// The bomb spins only while Engine.isPlaying is set, unlike coins, which also spin in UI.
		if(Engine.isPlaying)
			transform.RotateAround(transform.position, Vector3.up, yRotation); // ROTAÇÃO

	}

    public void autoDestroy() {
		if(active) {
			toggleBomb(scale:15);
		}
	}

	public void toggleBomb(float scale = 15, float velocity = .2f) {

		if(!active) {
			active = true;
			show();
			Sequence scalingSeq = DOTween.Sequence();
			// The bomb overshoots to scale+5 before it settles, so with the defaults it goes to 20
			// and then to 15.
			scalingSeq.Append(transform.DOScale(scale+5, .3f)).Append(transform.DOScale(scale, .3f));
			
			// A removal still pending from the bomb's last showing is dropped first.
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
		this.transform.GetChild(0).gameObject.SetActive(false);
		

	}

	void show() {

		this.GetComponent<MeshRenderer>().enabled = true;
		this.GetComponent<BoxCollider>().enabled = true;
		this.transform.GetChild(0).gameObject.SetActive(true);

	}

	private void OnTriggerEnter(Collider coll) {

		if(coll.gameObject.name == "TrainFrontal") {

			hide();
			Engine.isPlaying = false;
			GameObject.Find("Engine").GetComponent<Engine>().pauseButton1.transform.DOScale(new Vector3(0,0,0), .2f);

			foreach(GameObject tr in GameObject.FindGameObjectsWithTag("train")) {
				if(tr != gameObject) {

					driver drv = tr.GetComponent<driver>();
					drv.resetDifficulty();

				}
			}


			GameObject obj = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
			Destroy(obj, 3);
			print("booooom");
		}

	}


}
