/*
 * Shows one grid cell's sprite and clears it in one of two ways: by handing off to a CellsManager
 * particle at its index, or by a local shrink-and-spin that ends with the cell hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellScript : MonoBehaviour {

	public static bool isUseEffect = true;

	private Image _sprite;
	private Color _color;

	private int _myIndex = -1;
	
	// Update is called once per frame
	void Update () {
	
		if (!isUseEffect && isCustomEff) {
		
			counter--;

			// Over 31 frames (counter 30 down to -1) the scale falls to about 4/35 and the
			// rotation reaches 186 degrees; both are reset before hiding, so a reused cell starts
			// upright at full size.
			this.transform.localScale -= Vector3.one/35f ;

			this.transform.Rotate (0,0,6);

			if (counter < 0) {

				isCustomEff = false;
				this.transform.localScale = Vector3.one;
				this.transform.localRotation = Quaternion.identity;

				this.gameObject.SetActive (false);
			}
		
		}

	}

	int counter;
	bool isCustomEff;
	public void ResetImg()
	{
		if (isUseEffect) {
			CellsManager._instance.ActiveParticle (_myIndex, _color);
			this.gameObject.SetActive (false);
		} else {
			counter = 30;
			isCustomEff = true;
		}
	}

	public void UpdateImg(Sprite sprite, int _myIndex, Color _color)
	{
		if (_sprite == null) {
			_sprite = this.GetComponent<Image>();
		}
		_sprite.sprite = sprite;
		this._myIndex = _myIndex;
	
		this._color = _color;
	}

	public bool DisableImg(int _LookIndex)
	{
		if (_myIndex.Equals (_LookIndex)) {
		
			ResetImg ();

			return true;
		}

		return false;
	}
}
