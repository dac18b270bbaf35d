/*
 * Turns mouse input into play on the letter board. A press picks up the letter piece under the
 * cursor. A drag either slides that piece sideways or, by crossing onto another letter, starts a
 * word selection. A release settles the piece, finishes the word, or treats a press with no
 * horizontal travel as a tap that destroys correct words. Each frame it also drives the drag sound
 * from how far the held piece's x moved. The current action is shared through
 * GlobalData.Instance.gameAction, which this class reads to route input and sets to Select or
 * Idle, and the per-press fields are reset on each new pickup.
 */
using UnityEngine;

public class CPelvilinInput : MonoBehaviour {
	private RaycastHit hit;
	/// <summary>
	/// The piece picked on the current press, null between presses; CSmoothMoveCube reads it to
	/// recompute its limits when another piece starts falling.
	/// </summary>
	public GameObject selectedPiece;
	private float tileSize;
	public string mensaje;
	/// <summary>
	/// Horizontal mouse travel in pixels since the press; divided by camGestor.tileSize it becomes
	/// the slide offset in tiles, and exactly 0 on release marks the press as a tap.
	/// </summary>
	private float totalDelta = 0.0f;
	/// <summary>
	/// Vertical travel in pixels since the press; a vertical move is only tried once its size
	/// passes a quarter tile.
	/// </summary>
	private float totalDeltaY = 0.0f;
	/// <summary>
	/// Cleared when the held piece falls, which blocks vertical moves for the rest of that press.
	/// </summary>
	private bool canSelect;
	/// <summary>
	/// Mouse position of the previous frame, so each delta covers one frame.
	/// </summary>
	private Vector2 oldMousePos;
	public CCameraGestor camGestor;
	/// <summary>
	/// Set once the held piece is Moving during this press; it gates the drag sound and keeps a
	/// sliding piece from starting a word.
	/// </summary>
	private bool isMoving;
	private bool finishedByHand;
	/// <summary>
	/// Set by a tap so the release in that same frame skips the deselect-everything branch at the
	/// end of Update.
	/// </summary>
	public bool dontDestroy;
	/// <summary>
	/// Must be true for a press to pick up a piece.
	/// </summary>
	public bool canPlay = false;
	/// <summary>
	/// Piece x of the previous frame and how long it has stayed there, used to stop the drag sound.
	/// </summary>
	private float lastx;
    private float tiempoPasado;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (PelvilinTablero.Instance.tablero.paused)
        {
            return;
        }

		// The bool cast also catches a piece Unity has destroyed while the reference is still set.
		if (isMoving && selectedPiece != null &&  (bool)selectedPiece){
			CSmoothMoveCube cube = selectedPiece.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
			if(cube.state != MovingStates.Falling){
				tiempoPasado+=Time.deltaTime;
				
			
				// A change under 0.0005 units in absolute x counts as standing still, and the
				// sound stops only after 0.3 s of that, so brief pauses in a drag keep it playing.
				if(Mathf.Abs(Mathf.Abs(lastx) - Mathf.Abs(cube.transform.position.x)) < 0.0005f){
					if(tiempoPasado>=0.3f){
						tiempoPasado=0.0f;
						PelvilinTablero.Instance.tablero.playArrastre(false);
					}
				}else{
					tiempoPasado=0.0f;
					PelvilinTablero.Instance.tablero.playArrastre(true);
				}
				lastx=cube.transform.position.x;
			}else{
				PelvilinTablero.Instance.tablero.playArrastre(false);
			}
		}else{
			PelvilinTablero.Instance.tablero.playArrastre(false);
		}
		
		if (GlobalData.Instance.gameState == GameStates.Game){
			// While gameAction is Move, presses, drags and releases are all ignored.
			if (GlobalData.Instance.gameAction != GameActions.Move){
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				// A pickup needs nothing held, a hit within 50 units and canPlay set; any hit also
				// hides a shown error message.
				if (Input.GetMouseButtonDown(0) && selectedPiece == null){
					if (Physics.Raycast(ray, out hit, 50.0f) && canPlay){
						if (hit.transform.tag == "PelvilinLetter"){
							CSmoothMoveCube cube = hit.collider.gameObject.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
							// A piece being deleted can't be picked up, so the press leaves
							// nothing selected.
							if (cube.state != MovingStates.Deleting){
								selectedPiece = hit.collider.gameObject;
								totalDelta = 0.0f;
								totalDeltaY = 0.0f;
								canSelect = true;
								isMoving = false;
								dontDestroy = false;
								// Limits are computed at pickup so the first slide is clamped to
								// reachable columns; if the cell below is empty this starts a fall
								// instead.
								cube.CalculateMovementLimits();
                                oldMousePos = Input.mousePosition;
                                Debug.Log("ESTO ES TOQUE?");
							}else{
								selectedPiece = null;
							}
						}else{
							selectedPiece = null;
						}
						if (PelvilinTablero.Instance.tablero.wordChecker.messageShow){
							PelvilinTablero.Instance.tablero.wordChecker.InstantHideErrorMessage();
						}
					}				
				}else if (Input.GetMouseButton(0) && selectedPiece != null){
					CSmoothMoveCube pieceInput = selectedPiece.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
					// If the held piece falls mid-drag, accumulated travel is dropped and the
					// slide origin moves to where the piece is now.
					if (pieceInput.state == MovingStates.Falling){
						{
							canSelect = false;
							totalDelta = 0.0f;
							totalDeltaY = 0.0f;
							pieceInput.ResetInitialPosition();		
						}
					}else if (GlobalData.Instance.gameAction == GameActions.Select){
						if (Physics.Raycast(ray, out hit, 50.0f)){
							if (hit.transform.tag == "PelvilinLetter"){
								GameObject go = hit.collider.gameObject;
								if (PelvilinTablero.Instance.tablero.wordChecker.currentWord.letters.Count == 0 && selectedPiece != go){
									PelvilinTablero.Instance.tablero.wordChecker.StartNewWord(selectedPiece,go);
								}else{
									if (PelvilinTablero.Instance.tablero.wordChecker.currentWord.letters.Count > 0){
										PelvilinTablero.Instance.tablero.wordChecker.AddLetter(go);
									}
								}
							}else{
								PelvilinTablero.Instance.tablero.wordChecker.FinishCurrentWord();
								GlobalData.Instance.gameAction = GameActions.Idle;
								selectedPiece = null;
							}
						}else{
							PelvilinTablero.Instance.tablero.wordChecker.FinishCurrentWord();
							GlobalData.Instance.gameAction = GameActions.Idle;
							selectedPiece = null;
						}
					}else{
						// isMoving is updated before CheckFirstMovement runs below, so it turns
						// true on the frame after the slide starts.
						if (!isMoving && pieceInput.state == MovingStates.Moving){
							isMoving = true;
						}
						if (Physics.Raycast(ray, out hit, 50.0f)){
							// An idle piece that is not sliding, dragged onto another letter while
							// no word is open, switches the press into word selection.
							if (pieceInput.state == MovingStates.Idle && !isMoving){
								if (hit.transform.tag == "PelvilinLetter"){
									GameObject go = hit.collider.gameObject;
									if (PelvilinTablero.Instance.tablero.wordChecker.currentWord.letters.Count == 0 && selectedPiece != go){
										GlobalData.Instance.gameAction = GameActions.Select;		
										PelvilinTablero.Instance.tablero.wordChecker.StartNewWord(selectedPiece,go);
									}
								}
							}
						}
						float delta = (Input.mousePosition.x-oldMousePos.x );
						float deltaY =  (Input.mousePosition.y-oldMousePos.y );
						totalDelta += delta;
						totalDeltaY += deltaY;
						oldMousePos = Input.mousePosition;
						// Equivalent to the sign of delta: negative is Left, positive is Right,
						// zero keeps the previous direction.
						if (Input.mousePosition.x +  delta < Input.mousePosition.x){
							pieceInput.direction = Directions.Left;
						}else if (Input.mousePosition.x +  delta > Input.mousePosition.x){
							pieceInput.direction = Directions.Right;
						}
						// This frame's larger axis decides: horizontal tries to start a slide,
						// which only succeeds from Idle, and vertical tries a vertical move.
						if (Mathf.Abs(delta) > Mathf.Abs(deltaY)){
							if (delta != 0.0f){
								pieceInput.CheckFirstMovement(pieceInput.direction);
							}
						}else{
							if (pieceInput.state != MovingStates.Moving && canSelect){
								// Example: with tileSize 80 the vertical travel must exceed 20
								// pixels; screen y grows upward, so downward mouse motion asks for
								// Up and upward motion for Down.
								if (Mathf.Abs(totalDeltaY) > (camGestor.tileSize/4)){
									if (Input.mousePosition.y + deltaY < Input.mousePosition.y){
										pieceInput.CheckVerticalMovement(Directions.Up);
									}else if (Input.mousePosition.y + deltaY > Input.mousePosition.y){
										pieceInput.CheckVerticalMovement(Directions.Down);
									}					
								}
							}
						}
						// Pixels to tiles: tileSize 80 and totalDelta -120 give -1.5 tiles from
						// the slide origin; UpdatePosition ignores it unless the piece is Moving.
						pieceInput.UpdatePosition(totalDelta/camGestor.tileSize);
					}
				}else if (Input.GetMouseButtonUp(0) && selectedPiece != null){
					if (GlobalData.Instance.gameAction == GameActions.Select){
						PelvilinTablero.Instance.tablero.wordChecker.FinishCurrentWord();
					}else{			
						CSmoothMoveCube pieceInput = selectedPiece.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
						if (pieceInput.state != MovingStates.Falling){
							// On release the piece first drops if the cell below it is empty;
							// otherwise it is set or reset.
							if (!pieceInput.CheckIfFallInMovement(true)){
								// With a free neighbour in the drag direction the piece glides to
								// the nearest column; with no free neighbour, or travel of exactly
								// 0.2 tile, the letter is reset to its cell.
								if (pieceInput.CheckMovement() && Mathf.Abs((totalDelta)) < (camGestor.tileSize*0.2f)){
									pieceInput.StartSetting(true);
								}else if(pieceInput.CheckMovement() && Mathf.Abs((totalDelta)) > (camGestor.tileSize*0.2f)){
									pieceInput.StartSetting(false);
								}else{
									pieceInput.letter.ResetPosition();
									pieceInput.state = MovingStates.StartChecking;
								}
							}
						}
						// Zero horizontal travel is a tap: an undo snapshot is taken before
						// DestroyCorrectWords runs on the piece.
						if (totalDelta == 0){
							PelvilinTablero.Instance.tablero.undoGestor.AddStepBack();
							PelvilinTablero.Instance.tablero.wordChecker.DestroyCorrectWords(selectedPiece);
							dontDestroy = true;
							if (PelvilinTablero.Instance.tablero.wordChecker.messageShow){
								PelvilinTablero.Instance.tablero.wordChecker.InstantHideErrorMessage();
							}					
						}
					}
					GlobalData.Instance.gameAction = GameActions.Idle;
					selectedPiece = null;
				}
				// Runs after the branches above in the same frame: a press that picked nothing
				// resets the totals, and a motionless release with nothing held, outside the
				// corner areas, clears every selection.
				if (Input.GetMouseButtonDown(0) && selectedPiece == null){
					totalDelta = 0.0f;
					totalDeltaY = 0.0f;
					dontDestroy = false;
				}else if (totalDelta == 0 && totalDeltaY == 0 && Input.GetMouseButtonUp(0) && selectedPiece == null && !dontDestroy && !CheckIfNotInCorners(Input.mousePosition)){
                    Debug.Log("entra a deseleccionar todo");
					PelvilinTablero.Instance.tablero.wordChecker.ResetAll();
					if (PelvilinTablero.Instance.tablero.wordChecker.messageShow){
						PelvilinTablero.Instance.tablero.wordChecker.InstantHideErrorMessage();
					}					
				}
			}
		}
	}
	
	/// <summary>
	/// True when any piece is Resalting; pieces without a CSmoothMoveCube are skipped.
	/// </summary>
	public bool CheckIfResalting(){
		foreach (GameObject go in PelvilinTablero.Instance.tablero.piezas){
			CSmoothMoveCube cube = go.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
			if (cube != null){
				if (cube.state == MovingStates.Resalting){
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// True when any piece is Deleting; pieces without a CSmoothMoveCube are skipped.
	/// </summary>
	public bool CheckIfDeleting(){
		foreach (GameObject go in PelvilinTablero.Instance.tablero.piezas){
			CSmoothMoveCube cube = go.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
			if (cube != null){
				if (cube.state == MovingStates.Deleting){
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns true when the point lies inside one of the three corner rects; Update negates it so
	/// releases there don't clear selections. Example on 1000x600: mouse (900, 100) flips to y 500,
	/// inside the lower rect spanning x 870 to 1020 and y 462 to 612.
	/// </summary>
	public bool CheckIfNotInCorners(Vector2 pos){
		// Corner squares are sized from screen width so they stay square on any aspect ratio. The
		// rects count y from the top, the mouse from the bottom.
		pos.y = Screen.height - pos.y;
		Rect upLeft = new Rect(0,0,Screen.width*0.13f,Screen.width*0.13f);
		Rect upRight = new Rect(Screen.width*0.87f,0,Screen.width*0.13f,Screen.width*0.13f);
		Rect down = new Rect(Screen.width*0.87f,Screen.height*0.77f,Screen.width*0.15f,Screen.width*0.15f);		
		return (upLeft.Contains(pos)  || upRight.Contains(pos) || down.Contains(pos));
	}
	
	void OnGUI(){
	}
}
