/*
 * Holds one timed word play by another player and fires it when its countdown ends: Initialize
 * restarts the timer, and once the timer reports ended, Update hands this object to the gestor,
 * which checks the word and destroys it.
 */
using UnityEngine;

public class CTVPlayerMovement : MonoBehaviour
{
    public CTimer timer;
    public int idPlayer;
    public string palabra;

    private CTVmovementGestor gestor;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (timer.isTimerActive && timer.ended)
        {
            gestor.DoMovement(this);
        }
    }

    public void Initialize(int idPlayer, string palabra, float tiempo, CTVmovementGestor gestor)
    {
        this.idPlayer = idPlayer;
        this.palabra = palabra;
        this.gestor = gestor;
        timer.StopCountDown();
        timer.Initialize(tiempo);
        timer.StartCountDown();     
    }
}
