/*
 * Keeps an undo stack of board snapshots, each an ArrayList of UndoNode copies of every piece that
 * has a letter and is not being deleted. AddStepBack pushes the current board unless it equals the
 * top snapshot. GetStepBack writes the top snapshot back into the letters by id, lets pieces
 * settle down one row, corrects the letter total and word list when destroyed letters return, then
 * pops it.
 */
using UnityEngine;
using System.Collections;

public class CUndoGestor : MonoBehaviour {
	/// <summary>
	/// Oldest first; the last entry is restored next. It is created in Start.
	/// </summary>
	public ArrayList undoNodes;
	// Use this for initialization
	void Start () {
		undoNodes = new ArrayList();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void AddStepBack(){
		ArrayList nodes = new ArrayList();
		foreach (GameObject go in PelvilinTablero.Instance.tablero.piezas){
			CLetter letter = go.GetComponent("CLetter") as CLetter;
			if (letter.letra != string.Empty){
				CSmoothMoveCube cube = go.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
				if (cube.state != MovingStates.Deleting){
					UndoNode node = new UndoNode(letter);
					nodes.Add(node);
				}
			}
		}
		// Equal to the top snapshot means no push; comparison is by index, so the same letters in
		// another order count as different.
		if (undoNodes.Count > 0 && CompareNodes(nodes, (ArrayList)undoNodes[undoNodes.Count-1])){
			return;
		}
		undoNodes.Add(nodes);
	}

    private int getDestroyedLetterCount()
    {
        int c = 0;
        foreach (GameObject go in PelvilinTablero.Instance.tablero.piezas)
        {
            CLetter letter = go.GetComponent("CLetter") as CLetter;
            if (letter.destroyed)
            {
                c++;
            }
        }
        return c;
    }
	
	public void GetStepBack(){
		if (undoNodes.Count > 0){
			ArrayList lastNodes = (ArrayList)undoNodes[undoNodes.Count-1];
			// Destroyed letters are counted before the restore so the change the undo makes can be
			// measured.
			int destroyedBeforeCount = getDestroyedLetterCount();
			foreach (GameObject go in PelvilinTablero.Instance.tablero.piezas){
				CLetter letter = go.GetComponent("CLetter") as CLetter;
				// Letters missing from the snapshot keep their current state.
				foreach (UndoNode node in lastNodes){
					if (letter.id == node.id){
						letter.UpdateInfo(node);
					}
				}
			}
			foreach (GameObject go in PelvilinTablero.Instance.tablero.piezas){
				CSmoothMoveCube cube = go.GetComponent("CSmoothMoveCube") as CSmoothMoveCube;
				if (cube != null){
					cube.CheckIfFallAfterUndo();
				}
			}

			if ((destroyedBeforeCount - getDestroyedLetterCount()) != 0)
			{
				// Example: 5 destroyed before and 2 after lowers totalLetras by 3; only the newest
				// singleWords entry is removed, whatever the difference.
				PelvilinTablero.Instance.tablero.totalLetras -= (destroyedBeforeCount - getDestroyedLetterCount());
				PelvilinTablero.Instance.tablero.singleWords.RemoveAt(PelvilinTablero.Instance.tablero.singleWords.Count-1);
			}
			
			Debug.Log("****Tablero piezas2: "+ getDestroyedLetterCount());
			
			GlobalData.Instance.gameAction = GameActions.Idle;
			RemoveStepBack();
		}
	}

	/// <summary>
	/// The stack must not be empty: RemoveAt(-1) throws ArgumentOutOfRangeException.
	/// </summary>
	public void RemoveStepBack(){
		undoNodes.RemoveAt(undoNodes.Count-1);
        Debug.Log("RESTA Y QUEDAN " + undoNodes.Count + " PASOS DE UNDO");
	}
	
	public void ResetUndoNodes(){
		undoNodes.Clear();
	}
	
	/// <summary>
	/// Equal only with the same count and matching nodes at every index.
	/// </summary>
	private bool CompareNodes(ArrayList nodes1, ArrayList nodes2){
		if (nodes1.Count != nodes2.Count){
			return false;
		}
		for (int i=0; i<nodes1.Count; i++){
			UndoNode node1 = (UndoNode)nodes1[i];
			UndoNode node2 = (UndoNode)nodes2[i];
			if (!node1.Compare(node2)){
				return false;
			}
		}
		return true;
	}
}

/// <summary>
/// Copy of the letter fields that undo restores and compares, taken when the snapshot is made.
/// </summary>
public class UndoNode{
	public int id;
	public Vector2 position;
	public string letra;
	public bool visible;	
	public bool destroyed;
	
	public UndoNode(){}
	
	public UndoNode(CLetter letter){
		id = letter.id;
		position = letter.positionInMap;
		letra = letter.letra;
		visible = letter.visible;
		destroyed = letter.destroyed;
	}	
	
	/// <summary>
	/// Field by field; any difference makes the nodes unequal.
	/// </summary>
	public bool Compare(UndoNode node){
		if (id != node.id){
			return false;
		}
		if (position != node.position){
			return false;
		}
		if (letra != node.letra){
			return false;
		}
		if (visible != node.visible){
			return false;
		}
		if (destroyed != node.destroyed){
			return false;
		}
		return true;
	}
}
