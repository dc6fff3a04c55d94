/*
 * Module that relays game-flow signals. StartFight, LoadLevel and EndGame each raise their
 * matching event, and GameGlobal subscribes EndFight to OnEndGame. Each method checks for
 * subscribers first, because raising an event that has none throws.
 */
using UnityEngine;
using buffet;

public class ModGame : Module
{
    public event StartFightCallback OnStartFight;
    public delegate void StartFightCallback();
    public event LoadLevelCallback OnLoadLevel;
    public delegate void LoadLevelCallback(int value);
    public event EndGameCallback OnEndGame;
    public delegate void EndGameCallback();
    public void StartFight()
    {
        if (OnStartFight != null)
        {
            OnStartFight();
        }
    }
    public void LoadLevel(int value)
    {
        if (OnLoadLevel != null)
        {
            OnLoadLevel(value);
        }
    }
    public void EndGame()
    {
        if (OnEndGame != null)
        {
            OnEndGame();
        }
    }
}
