/*
 * Moves one letter piece on a grid of columns 0 to 6 and rows 0 to 5 through a state machine on
 * MovingStates. Idle pieces check each frame whether to fall, Moving pieces follow the drag offset
 * given by UpdatePosition, Setting pieces glide to a whole column, and Falling pieces drop one
 * cell at a time. The cell lives in letter.positionInMap, where y grows in the falling direction,
 * and world x shares grid x's unit, so clamps and rounding act on transform.position.x directly.
 * CPelvilinInput calls CalculateMovementLimits at pickup, CheckFirstMovement to start a slide,
 * UpdatePosition while dragging, and CheckIfFallInMovement, CheckMovement and StartSetting on
 * release. Occupancy tests scan every piece in tablero.piezas for a matching positionInMap.
 */
using UnityEngine;

public class CSmoothMoveCube : MonoBehaviour {
	/// <summary>
	/// Column the Setting state glides to, the rounded x at release.
	/// </summary>
	public float destino;
	/// <summary>
	/// Units per second for gliding and falling; at 7 one cell takes about 0.14 s.
	/// </summary>
	private float velocity = 7.0f;
	/// <summary>
	/// Drag offset in tiles from the slide origin; only 95% of it is applied.
	/// </summary>
	public float ammount = 0.0f;
	public MovingStates state;
	public Directions direction;
	public CLetter letter;
	/// <summary>
	/// Cell as of the last frame or landing; while sliding it decides whether the new column is
	/// floored or ceiled.
	/// </summary>
	private Vector2 oldTablePos;
	private Vector2 oldUndoPos;
	/// <summary>
	/// World position where the slide began or the drag origin was last reset; the drag offset is
	/// added to its x.
	/// </summary>
	private Vector3 initialPosition;
	public float pivot;
	public AudioClip sound;
	/// <summary>
	/// Keeps the landing sound to one play per landing.
	/// </summary>
	private bool sounded;
	public Vector3 offset;
	/// <summary>
	/// Distance dropped in the current one-cell fall; reaching 1 completes the cell.
	/// </summary>
	private float totalMovement;
	/// <summary>
	/// Lowest (x) and highest (y) world x the piece may slide to, set by CalculateMovementLimits.
	/// </summary>
	public Vector2 movementLimits;
	
	void Start (){
		letter = gameObject.GetComponent("CLetter") as CLetter;
		oldTablePos = letter.positionInMap;
	}
	
	void Update (){
		// A piece that starts falling changes the board, so the held piece's limits are
		// recomputed.
		if (state == MovingStates.Idle){
			if (CheckIfFall(true)){
				if (PelvilinTablero.Instance.tablero.inputGestor.selectedPiece != null){
					CSmoothMoveCube cube = PelvilinTablero.Instance.tablero.inputGestor.selectedPiece.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
					cube.CalculateMovementLimits();
				}
			}
		}else if (state == MovingStates.Moving){
			// Follows the drag at 95%: ammount 2 places the piece 1.9 units from its origin before
			// clamping.
			gameObject.transform.position = new Vector3(initialPosition.x + ammount - (ammount*0.05f), gameObject.transform.position.y, gameObject.transform.position.z);
			float i = gameObject.transform.position.x;
			i = Mathf.Clamp(i,movementLimits.x,movementLimits.y);
			gameObject.transform.position = new Vector3(i, gameObject.transform.position.y, gameObject.transform.position.z);
			// A piece stopped at a limit may be over a gap, so a fall is checked without resetting
			// the position.
			if (i == movementLimits.x || i == movementLimits.y){
				CheckIfFallInMovement(false);
			}
			if (oldTablePos != letter.positionInMap){
				oldTablePos = letter.positionInMap;
			}
			// Grid x changes only when the piece fully reaches the next column: sliding left from
			// 3, x 2.4 ceils to 3 and x 2.0 gives 2; sliding right, x 3.6 floors to 3 and x 4.0
			// gives 4. The two tests per direction cover every x.
			if (direction == Directions.Left){
				if (gameObject.transform.position.x > oldTablePos.x){
					letter.positionInMap.x = Mathf.FloorToInt(gameObject.transform.position.x);
				}
			}
			if (direction == Directions.Left){
				if (gameObject.transform.position.x <= oldTablePos.x){
					letter.positionInMap.x = Mathf.CeilToInt(gameObject.transform.position.x);
				}
			}	
			if (direction == Directions.Right){
				if (gameObject.transform.position.x < oldTablePos.x){
					letter.positionInMap.x = Mathf.CeilToInt(gameObject.transform.position.x);
				}
			}
			if (direction == Directions.Right){
				if (gameObject.transform.position.x >= oldTablePos.x){
					letter.positionInMap.x = Mathf.FloorToInt(gameObject.transform.position.x);
				}
			}
		}else if (state == MovingStates.Setting){
			// Glides in the last drag direction; once x reaches or passes destino the cell is
			// written before ResetPosition, and a piece already past destino ends the glide on its
			// first frame.
			if (direction == Directions.Left){
				UpdateZPosition(-velocity*Time.deltaTime);
				if (gameObject.transform.position.x <=  destino){
					letter.positionInMap.x = destino;
					letter.ResetPosition();
					GlobalData.Instance.gameAction = GameActions.Idle;
					oldTablePos = letter.positionInMap;
					// The new column may lack support; only a piece that does not fall goes to
					// StartChecking.
					if (!CheckIfFall(true)){
						state = MovingStates.StartChecking;
					}	
				}
			}else{
				UpdateZPosition(velocity*Time.deltaTime);
				if (gameObject.transform.position.x >=  destino){
					letter.positionInMap.x = Mathf.FloorToInt(destino);
					letter.ResetPosition();
					GlobalData.Instance.gameAction = GameActions.Idle;
					oldTablePos = letter.positionInMap;
					if (!CheckIfFall(true)){
						state = MovingStates.StartChecking;
					}	
				}
			}
		}else if (state == MovingStates.Falling){
			// StartFall already advanced positionInMap.y, so the world position catches up to the
			// grid here.
			transform.position = new Vector3(transform.position.x, transform.position.y -  velocity*Time.deltaTime, transform.position.z);
			totalMovement += velocity*Time.deltaTime;
			if (totalMovement >= 1.0f){
				letter.ResetPosition();
				oldTablePos = letter.positionInMap;
				GlobalData.Instance.gameAction = GameActions.Idle;

				// If the next cell is empty too, CheckIfFall advances y again and resets
				// totalMovement, so a long drop runs as repeated one-cell falls and only the final
				// landing shakes the camera and recomputes limits.
				if (!CheckIfFall(false)){
					
					CCameraShake cam = GameObject.FindWithTag("MainCamera").GetComponent("CCameraShake") as CCameraShake;
					cam.Shake(0.02f, 0.003f);
					
					state = MovingStates.StartChecking;
					GlobalData.Instance.gameAction = GameActions.Idle;
					CalculateMovementLimits();
					sounded = false;
				}
			}else if (totalMovement >= 0.8f && HayPiezaDebajo() && !sounded){
				SoundManager.Instance.SM.PlaySound(sound, 1.0f);
				sounded = true;
			}
		}else if (state == MovingStates.StartChecking){
			// StartChecking lasts exactly one frame before Idle.
			state = MovingStates.Idle;
		}else if (state == MovingStates.Resalting){
			// A Resalting piece is held at its cell every frame.
			letter.ResetPosition();
		}
	}
	
	/// <summary>
	/// Starts a slide only from Idle, with no piece falling, and when the neighbouring column in
	/// that direction is inside 0 to 6 and empty. The undo snapshot is taken while the grid still
	/// holds the layout before the slide.
	/// </summary>
	public bool CheckFirstMovement(Directions direction){
		if (state != MovingStates.Idle){
			return false;
		}
		if (CheckIfSomeoneFalling()){
			return false;
		}	
		Vector2 targetPosition;
		if (direction == Directions.Left){
			if (letter.positionInMap.x-1 < 0){
				return false;
			}else{
				targetPosition = new Vector2(letter.positionInMap.x-1,letter.positionInMap.y);
			}
		}else{
			if (letter.positionInMap.x+1 > 6){
				return false;
			}else{
				targetPosition = new Vector2(letter.positionInMap.x+1,letter.positionInMap.y);
			}
		}
		foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
			CLetter otherLetter = g.GetComponent("CLetter") as CLetter;
			if (otherLetter.positionInMap == targetPosition){
				return false;
			}
		}
		this.direction = direction;
		state = MovingStates.Moving;
		initialPosition = gameObject.transform.position;
		PelvilinTablero.Instance.tablero.wordChecker.DeselectWord(gameObject);
		PelvilinTablero.Instance.tablero.undoGestor.AddStepBack();
		oldUndoPos = letter.positionInMap;
		pivot = 0.0f;
		CalculateMovementLimits();
		return true;
	}
	
	/// <summary>
	/// Only tests whether the row neighbour is free (Down checks y-1, Up checks y+1, rows 0 to 5)
	/// and on success deselects this piece's word; state and cell stay unchanged.
	/// </summary>
	public bool CheckVerticalMovement(Directions direction){
		if (state != MovingStates.Idle){
			return false;
		}	
		if (CheckIfSomeoneFalling()){
			return false;
		}
		Vector2 targetPosition;
		if (direction == Directions.Down){
			if (letter.positionInMap.y-1 < 0){
				return false;
			}else{
				targetPosition = new Vector2(letter.positionInMap.x,letter.positionInMap.y-1);
			}
		}else{
			if (letter.positionInMap.y+1 > 5){
				return false;
			}else{
				targetPosition = new Vector2(letter.positionInMap.x,letter.positionInMap.y+1);
			}
		}
		foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
			CLetter otherLetter = g.GetComponent("CLetter") as CLetter;
			if (otherLetter.positionInMap == targetPosition){
				return false;
			}
		}
		PelvilinTablero.Instance.tablero.wordChecker.DeselectWord(gameObject);
		return true;
	}	
	
	/// <summary>
	/// Same neighbour test as CheckFirstMovement for a piece already Moving, from the cell reached
	/// so far.
	/// </summary>
	public bool CheckMovement(){
		if (state != MovingStates.Moving){
			return false;
		}
		Vector2 targetPosition;
		if (direction == Directions.Left){
			if (letter.positionInMap.x-1 < 0){
				return false;
			}else{
				targetPosition = new Vector2(letter.positionInMap.x-1,letter.positionInMap.y);
			}
		}else{
			if (letter.positionInMap.x+1 > 6){
				return false;
			}else{
				targetPosition = new Vector2(letter.positionInMap.x+1,letter.positionInMap.y);
			}
		}
		foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
			CLetter otherLetter = g.GetComponent("CLetter") as CLetter;
			if (otherLetter.positionInMap == targetPosition){
				return false;
			}
		}
		return true;
	}
		
	/// <summary>
	/// Mathf.RoundToInt sends halves to the even integer: x 2.5 gives destino 2, x 3.5 gives 4.
	/// Only a Moving piece can enter Setting.
	/// </summary>
	public void StartSetting(bool smallDrag){
		if (state != MovingStates.Moving){
			return;
		}
		state = MovingStates.Setting;
		float currentPosition = transform.position.x;
		destino = Mathf.RoundToInt(currentPosition);
	}
	
	/// <summary>
	/// Offsets sent while the piece is not Moving are dropped.
	/// </summary>
	public void UpdatePosition(float ammount){
		if (state != MovingStates.Moving){
			return;
		}
		this.ammount = ammount;
	}
	
	/// <summary>
	/// Shifts world x, not z, by the given amount.
	/// </summary>
	private void UpdateZPosition(float ammount){
		gameObject.transform.position = new Vector3(gameObject.transform.position.x + ammount, gameObject.transform.position.y, gameObject.transform.position.z);
	}
	
	/// <summary>
	/// Starts a fall when no piece holds the cell at y+1. Invisible or destroyed pieces and pieces
	/// with world z above 0.5 never fall here; a supported piece is set to Idle.
	/// </summary>
	public bool CheckIfFall(bool resetPosition){
		if (!letter.visible || letter.destroyed){
			return false;
		}
		Vector2 letterPos = new Vector2(letter.positionInMap.x, letter.positionInMap.y + 1.0f);
		Vector3 myPos = gameObject.transform.position;
		if (myPos.z > 0.5f){
			return false;
		}
		foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
			CLetter otherLetter = g.GetComponent("CLetter") as CLetter;
			if (otherLetter.positionInMap == letterPos){
				state = MovingStates.Idle;
				return false;
			}
		}
		state = MovingStates.Falling;
		PelvilinTablero.Instance.tablero.playCaida();
		StartFall(resetPosition);
		return true;
	}
	
	/// <summary>
	/// Like CheckIfFall without the visibility, destroyed and z tests, and a supported piece keeps
	/// its state.
	/// </summary>
	public bool CheckIfFallInMovement(bool resetPosition){
		Vector2 letterPos = new Vector2(letter.positionInMap.x, letter.positionInMap.y + 1.0f);
		foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
			CLetter otherLetter = g.GetComponent("CLetter") as CLetter;
			if (otherLetter.positionInMap == letterPos){
				return false;
			}
		}
		state = MovingStates.Falling;
		PelvilinTablero.Instance.tablero.playCaida();
		StartFall(resetPosition);
		return true;
	}
	
	/// <summary>
	/// Only tells whether a piece holds the cell below; unlike CheckIfFallInMovement it starts no fall.
	/// </summary>
	private bool HayPiezaDebajo(){
		Vector2 letterPos = new Vector2(letter.positionInMap.x, letter.positionInMap.y + 1.0f);
		foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
			CLetter otherLetter = g.GetComponent("CLetter") as CLetter;
			if (otherLetter.positionInMap == letterPos){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Only visible, non-destroyed pieces at world x 0 or less are considered; with the cell at y+1
	/// empty the grid y drops one row at once, with no animation, and one call moves at most one
	/// row.
	/// </summary>
	public bool CheckIfFallAfterUndo(){
		if (!letter.visible || letter.destroyed){
			return false;
		}
		Vector2 letterPos = new Vector2(letter.positionInMap.x, letter.positionInMap.y + 1.0f);
		Vector3 myPos = gameObject.transform.position;
		if (myPos.x > 0.0f){
			return false;
		}
		foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
			CLetter otherLetter = g.GetComponent("CLetter") as CLetter;
			if (otherLetter.positionInMap == letterPos){
				state = MovingStates.Idle;
				return false;
			}
		}
		letter.positionInMap.y++;
		letter.ResetPosition();
		return true;
	}
	
	/// <summary>
	/// Grid y advances at the start of the fall, so during the drop occupancy tests already see the
	/// piece in its destination cell; with resetPosition the letter is reset before y changes.
	/// </summary>
	public void StartFall(bool resetPosition){
		if (state != MovingStates.Falling){
			return;
		}	
		PelvilinTablero.Instance.tablero.wordChecker.DeselectWord(gameObject);
		if (resetPosition){
			letter.ResetPosition();
		}		
		totalMovement = 0.0f;
		letter.positionInMap.y++;
	}
	
	public void ResetInitialPosition(){
		initialPosition = gameObject.transform.position;
	}
	
	/// <summary>
	/// If the piece would fall, the fall starts and the old limits stay. Otherwise each side is
	/// scanned column by column: an empty column with a piece at y+1 extends the range, an occupied
	/// one stops it one short, and an empty one over a gap is included as the last reachable
	/// column.
	/// </summary>
	public void CalculateMovementLimits(){
		if (CheckIfFallInMovement(true)){
			return;
		}
		
		bool done = false;
		int offset = 1;
		while (!done){
			if (letter.positionInMap.x-offset < 0){
				done = true;
			}else{
				bool hayPiezaArriba = false;
				foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
					Vector2 posArriba = new Vector2(letter.positionInMap.x-offset, letter.positionInMap.y+1);
					CLetter compLetter = g.GetComponent("CLetter") as CLetter;
					if (compLetter.positionInMap == posArriba){
						hayPiezaArriba = true;
						break;
					}
				}
				bool hayPiezaAbajo = false;
				foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
					Vector2 posAbajo = new Vector2(letter.positionInMap.x-offset, letter.positionInMap.y);
					CLetter compLetter = g.GetComponent("CLetter") as CLetter;
					if (compLetter.positionInMap == posAbajo){
						hayPiezaAbajo = true;
						break;
					}
				}
				// Example from column 3: column 2 empty and supported makes offset 2; column 1
				// empty over a gap makes offset 3 and stops, so movementLimits.x is 3-3+1 = 1.
				// With column 1 occupied it would be 3-2+1 = 2.
				if (hayPiezaArriba && !hayPiezaAbajo){
					offset++;
				}else if (!hayPiezaArriba && hayPiezaAbajo){
					done = true;
				}else if (hayPiezaArriba && hayPiezaAbajo){
					done = true;
				}else{
					offset++;
					done = true;
				}
			}
		}
		// At the edge the loop stops once x-offset is below 0: from column 1 with column 0
		// supported, offset 2 gives a limit of 0.
		movementLimits.x = letter.positionInMap.x - offset + 1;
		
		
		offset = 1;
		done = false;
		while (!done){
			if (letter.positionInMap.x+offset > 6){
				done = true;
			}else{
				bool hayPiezaArriba = false;
				foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
					Vector2 posArriba = new Vector2(letter.positionInMap.x+offset, letter.positionInMap.y+1);
					CLetter compLetter = g.GetComponent("CLetter") as CLetter;
					if (compLetter.positionInMap == posArriba){
						hayPiezaArriba = true;
						break;
					}
				}
				bool hayPiezaAbajo = false;
				foreach (GameObject g in PelvilinTablero.Instance.tablero.piezas){
					Vector2 posAbajo = new Vector2(letter.positionInMap.x+offset, letter.positionInMap.y);
					CLetter compLetter = g.GetComponent("CLetter") as CLetter;
					if (compLetter.positionInMap == posAbajo){
						hayPiezaAbajo = true;
						break;
					}
				}
				if (hayPiezaArriba && !hayPiezaAbajo){
					offset++;
				}else if (!hayPiezaArriba && hayPiezaAbajo){
					done = true;
				}else if (hayPiezaArriba && hayPiezaAbajo){
					done = true;
				}else{
					offset++;
					done = true;
				}
			}
		}
		// Mirror of the left scan with 6 as the edge: from column 5 with column 6 empty and
		// supported the limit is 6.
		movementLimits.y = letter.positionInMap.x + offset - 1;
	}
	
	/// <summary>
	/// True if any piece is Falling, which blocks slides and vertical moves until it lands.
	/// </summary>
	private bool CheckIfSomeoneFalling(){
		foreach (GameObject go in PelvilinTablero.Instance.tablero.piezas){
			CSmoothMoveCube cube = go.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
			if (cube != null){
				if (cube.state == MovingStates.Falling){
					return true;
				}
			}
		}
		return false;
	}	
}
