/*
 * Drives one draggable piece: it glides into its tray slot, follows the pointer while dragged,
 * previews the grid index under it through GameController, and on release is either placed and
 * destroyed or snapped back to its slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockScript : MonoBehaviour {

	public bool isMagicBlock;

	public int idBlock ;
	private int idColor ;

	Vector3 offset;
	Vector3 scanPos;
	Vector3 curScreenPoint ;
	Vector3 curPosition ;

	private Vector3 StepMove;
	private int isCompleteMove;

	public int idInArray;

	private Image tempImg;

	private int tempIndex,oldIndex;

	public static int startY = -350,startX = 460;
	public static float NormalScale = 0.6f,ClickScale = 1f;

	void Start () {

		if(!isMagicBlock)
		{
			
			// The sprite index runs from 1 to Length-1: with 8 sprites, modulo 7 gives 0..6, and
			// adding 1 gives 1..7.
			idColor =( Random.Range(0,1250) + idBlock/10)%(GameController.instance._myColorBlocks.Length -1 )+ 1;

			for (int a = 0; a < this.transform.childCount; a++) {
				tempImg = this.transform.GetChild (a).GetComponent<Image> ();
				tempImg.sprite = GameController.instance._myColorBlocks [idColor];
				tempImg.color = new Color32 (255, 255, 255, 255);

				this.transform.localScale = Vector3.one * NormalScale;
			}
		}

	}
	
	 void LateUpdate()
	{
		// Advances one StepMove per frame for the number of frames set by CreateMoveForMe.
		if (isCompleteMove > 0) {
			this.transform.localPosition =this.transform.localPosition + StepMove;
			isCompleteMove--;
		}
	}

	void OnMouseDown() {
		this.transform.localScale = Vector3.one *ClickScale;
		this.transform.localPosition += new Vector3(0,70);
		scanPos = this.transform.position;
		 // Keeps the grab point under the pointer instead of snapping the piece's pivot to it.
		 offset = scanPos - Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y));
		GameController.instance.BlockSound(0);

		oldIndex =-1;
	}

	void OnMouseDrag() {
		curScreenPoint = new Vector3(Input.mousePosition.x, 
			Input.mousePosition.y);

		 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint)+ offset;
		this.transform.position = curPosition;

		tempIndex = GameController.instance.getIndexOfBlock (this.transform.localPosition, this.transform.GetChild (0).localPosition);

		// Refreshes the preview only when the grid index changes; the oldIndex of -1 set in
		// OnMouseDown forces the first refresh.
		if (tempIndex != oldIndex) {
			GameController.instance.ShowMagicBlock (GameController.instance.isAvailablePickDown (idBlock, tempIndex, idColor, false), idBlock, tempIndex, this.transform.GetChild (0).localPosition);			
			oldIndex = tempIndex;
		}
	}

	void OnMouseUp() {

		// Relies on tempIndex from the last drag frame, and passes true here where the drag
		// preview passed false.
		if (GameController.instance.isAvailablePickDown (idBlock, tempIndex, idColor, true)){
			this.transform.parent.GetComponent<GenerateTemplateBlocks>().CompleteBlock(idInArray, true);
			Destroy (this.gameObject);
			GameController.instance.BlockSound (1);
		}
		else {
			// Tray slots sit 220 apart: slot 0 at x -220, slot 1 at 0, slot 2 at 220.
			this.transform.localPosition = new Vector3 (-220 + 220 * idInArray, startY);
			this.transform.localScale = Vector3.one *NormalScale;

			GameController.instance.BlockSound (2);

		}


	GameController.instance.ShowMagicBlock (false, 0, 0, Vector3.zero);

	}


	public void CreateMoveForMe(Vector3 target,int step,int idinarray)
	{
		this.transform.localPosition = new Vector3 (startX,startY);
		this.transform.localScale = Vector3.one *NormalScale;
		isCompleteMove = step;
		// Starting from x 460, a target of (0,-350) over 20 steps gives (-23,0) per frame.
		StepMove = (target - this.transform.localPosition) / step;
		idInArray = idinarray;
	}



	public void checkAvailable()
	{
		// Returns at the first of indices 0 to 99 that fits, so each piece adds at most one to the
		// shared counter.
		for (int a = 0; a < 100; a++) {
			

			if (GameController.instance.isAvailablePickDown (idBlock, a, idColor, false)) {

					

			GenerateTemplateBlocks.countAvailablePosi++;

				return;
			}
		
		}
	}



}
