/*
 * Pools cell images and particle systems on a 10-column grid: each request reuses the first
 * inactive pooled object or instantiates a prefab loaded once from Resources. A coroutine, running
 * one at a time, sweeps the particles and hides those that have stopped. Awake publishes the
 * instance so cells can request particles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CellsManager : MonoBehaviour {


	Object _cellPrefabs ;
	Object ParticlePrefabs;

	List<CellScript> _mycells;

	List<ParticleSystem> _myPars ;
	// Use this for initialization
	void Start () {
		// Starts the soundtrack on the assigned AudioSource; the pools are created here, so cell
		// and particle requests must come after Start.
		_myaudio.clip = Resources.Load<AudioClip> ("Sounds/M_Soundtrack_02");
		_myaudio.Play ();

		_mycells = new List<CellScript> ();

		_myPars = new List<ParticleSystem> ();
		_tempPosi = Vector3.zero;
	}

	public static CellsManager _instance;
	void Awake()
	{
		_instance = this;
	}



	CellScript _tempScript;
	ParticleSystem _tempPar;
	bool isNeedNew;
	Vector3 _tempPosi = Vector3.zero;


	GameObject tempObject;

	int startBlockX = -305;
	int startBlockY =  417;
	int deltaBlock = 68;

	bool isCalledCollectPar;

	public AudioSource _myaudio;

	public void ActiveCell(Sprite sprite, int _myIndex,Color _color)
	{
		isNeedNew = true;

		// Index 23 maps to column 3, row 2: x = -305 + 3*68 = -101, y = 417 - 2*68 = 281.
		_tempPosi.x = startBlockX + (_myIndex % 10) * deltaBlock;
		_tempPosi.y = startBlockY - (_myIndex / 10) * deltaBlock;

		for (int a = 0; a < _mycells.Count; a++) {
		
			if (!_mycells [a].gameObject.activeInHierarchy) {

				_mycells[a].transform.localPosition = _tempPosi;
				_mycells[a].gameObject.SetActive(true);
			
				_mycells[a].UpdateImg(sprite ,_myIndex , _color);

				isNeedNew = false;
				break;
			
			}
		
		}

		if (isNeedNew) {

			if (_cellPrefabs == null) {
				_cellPrefabs = Resources.Load ("Prefabs/Cell");
			}

			// No inactive cell was free, so the pool grows by one, and the new object is named by
			// its 1-based pool position.
			tempObject = (GameObject)Instantiate (_cellPrefabs);

			tempObject.transform.SetParent (this.transform);
			tempObject.transform.localPosition = _tempPosi;
			tempObject.transform.localScale = Vector3.one;

			_tempScript = tempObject.GetComponent<CellScript> ();
			_tempScript.UpdateImg(sprite ,_myIndex , _color);

			_mycells.Add(_tempScript);

			tempObject.name = _mycells.Count.ToString();
		
		}

	}

	public void DeActiveCell(int index)
	{
		for (int a = 0; a < _mycells.Count; a++) {
		
			// Only visible cells are checked, and the search ends at the first one holding the
			// index; if none does, nothing changes.
			if (_mycells [a].gameObject.activeInHierarchy) {
				if(_mycells [a].DisableImg (index))
				{
					break;
				}
			}
		
		}
	}

	public void DeActiveAll()
	{
		for (int a = 0; a < _mycells.Count; a++) {

			if (_mycells [a].gameObject.activeInHierarchy) {
				
					// With the particle effect on, each cleared cell also starts a particle at its
					// index.
					_mycells [a].ResetImg();
			
			}

		}
	}

	public void ActiveParticle(int index, Color _color)
	{
		isNeedNew = true;
		_tempPosi.x = startBlockX + (index % 10) * deltaBlock;
		_tempPosi.y = startBlockY - (index / 10) * deltaBlock;

		for (int a = 0; a < _myPars.Count; a++) {

			if (!_myPars [a].gameObject.activeSelf) {

				_myPars [a].gameObject.SetActive (true);


				_myPars [a].transform.localPosition = _tempPosi;

				_myPars [a].startColor = _color;
				_myPars [a].Play();

				isNeedNew = false;
				break;

			}

		}

		if (isNeedNew) {

			if (ParticlePrefabs == null) {
				ParticlePrefabs = Resources.Load ("Prefabs/Particle");
			}

			tempObject = (GameObject)Instantiate (ParticlePrefabs);

			tempObject.transform.SetParent (this.transform);
			tempObject.transform.localPosition = _tempPosi;

			_tempPar =  tempObject.GetComponent<ParticleSystem> ();

				_myPars.Add (_tempPar);

			tempObject.name = _myPars.Count.ToString ();

			_tempPar.startColor = _color;

			_tempPar.Play();

		}

		// The flag keeps a single sweep pending; particles started while one waits are only
		// checked when it fires.
		if (!isCalledCollectPar) {
		
			isCalledCollectPar = true;
			StartCoroutine (CollectPar ());
		
		}
	}




	WaitForSeconds shortWait = new WaitForSeconds(1.4f);
	IEnumerator CollectPar()
	{
		yield return shortWait;
	
		for (int i = 0; i < _myPars.Count; i++)
		{
			// Particles still playing after 1.4 seconds stay active until a later ActiveParticle
			// call starts another sweep.
			if (_myPars[i].isStopped)
			{
				_myPars[i].gameObject.SetActive(false);
			}
		}

		isCalledCollectPar = false;
	}
}
