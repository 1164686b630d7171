using UnityEngine;

// the game's screens; the game-over screen's restart button calls LevelManager.LoadLevl
public class HandleUI : MonoBehaviour
{
	public void GameOver()
	{
		LevelManager.Instance.CanvasAnimator.SetTrigger("GameOver");
	}
}
