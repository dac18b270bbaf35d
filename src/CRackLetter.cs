/*
 * A single letter tile that switches between its rack slot and the word being built on the table.
 * A click during play asks the board to push or pull it, and the board's calls come back as
 * MoveToTable, RepositionLetter or MoveToRack, which keep state, positionInWord and the target
 * position in step.
 */
using UnityEngine;

public class CRackLetter : MonoBehaviour
{
    public int positionInRack;
    public string letra;

    public RackLetterState state;

    /// <summary>
    /// -1 means the tile is not part of the word.
    /// </summary>
    public int positionInWord = -1;
    private float pivot = 5.87f;

    private Vector3 objective;

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {	
	}

    /// <summary>
    /// Placed instantly and scaled to 1.5; the x and positionInWord both come from the current
    /// actualWord.Count.
    /// </summary>
    public void MoveToTable()
    {
        this.objective = GetPositionInTable();

        this.gameObject.transform.position = objective;
        this.gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        this.positionInWord = TrainsTablero.Instance.Tablero.actualWord.Count;
        this.state = RackLetterState.InTable;
    }

    /// <summary>
    /// Drops the tile by the 10 units FillRack raised it, over 0.5 s.
    /// </summary>
    public void Init()
    {
        Vector3 codo = this.gameObject.transform.position - new Vector3(0, 10, 0);
        iTween.MoveTo(this.gameObject, codo, 0.5f);
    }

    private Vector3 GetPositionInTable()
    {
        float length = TrainsTablero.Instance.Tablero.actualWord.Count * 1.5f;
        int count = TrainsTablero.Instance.Tablero.actualWord.Count;
        // The table x ignores the camera: it is pivot plus 0.75 per letter already in the word, so
        // 5.87 for the first and 6.62 for the second. With RepositionLetter(true) moving the first
        // tile 0.75 left, two tiles end at 5.12 and 6.62, 1.5 apart and centred on 5.87.
        float position = 0f;
        if (count != 0)
            position = 0.75f * count;

        position += pivot;

        Vector3 init = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, TextureManager.Instance.barra_h_down.height - (TextureManager.Instance.barra_h_down.height * 0.13f), 10.5f));
        if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
        {
            init = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, TextureManager.Instance.barra_h_down.height * 1.04f, 10.5f));
        }

        float x = init.x - 4f;
        float y = init.y + 2.4f;

        return new Vector3(position, y, init.z);
    }

    public void RepositionLetter(bool adding)
    {
        // Adding shifts a tile 0.75 left and removing shifts it 0.75 right, half the 1.5 tile
        // spacing, so the word stays centred on the pivot.
        float suma = (adding) ? -0.75f : 0.75f;
        Vector3 newpos = new Vector3(this.objective.x + suma, this.objective.y, this.objective.z);

        iTween.MoveTo(this.gameObject, newpos, 0.5f);
        this.objective = newpos;
    }

    public void MoveToRack()
    {
        Vector3 init = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, TextureManager.Instance.barra_h_down.height - (TextureManager.Instance.barra_h_down.height * 0.13f), 10.5f));
        if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME)
        {
            init = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, TextureManager.Instance.barra_h_down.height * 1.04f, 10.5f));
        }

        float x = init.x - 4f;
        float y = init.y + 0.75f;

        this.objective = new Vector3(x + (this.positionInRack * 1.5f), y, init.z);
        iTween.MoveTo(this.gameObject, this.objective, 0.5f);
        this.state = RackLetterState.InRack;
        this.positionInWord = -1;

    }

    private void OnMouseUp()
    {
        // Taps are ignored in non-public single-player games and whenever no round is running.
        if (GlobalData.Instance.IS_SINGLE_PLAYER && !GlobalData.Instance.IS_PUBLIC_GAME) {
            return;
        }
     
        if (!TrainsTablero.Instance.playing) {
            return;
        }

        if (this.state == RackLetterState.InRack)
        {
            //push letter
            TrainsTablero.Instance.Tablero.PushRackLetter(this.gameObject);
        }
        else if (this.state == RackLetterState.InTable)
        {
            //pull letter
            TrainsTablero.Instance.Tablero.PullRackLetter(this.gameObject);
        }
    }
}
