// The start: registers the scene as level 0, loads it and steps the frames, tapping the middle of the
// screen at the seconds given, until the game-over screen shows or 120 s have passed.
using System.Globalization;
using System.Linq;
using UnityEngine;

// a repeatable run
Random.InitState(5);
Application.Levels[0] = Scene.Build;
Application.LoadLevel(0);
var taps = args.Select(a => (int)System.Math.Round(float.Parse(a, CultureInfo.InvariantCulture) / Time.deltaTime)).ToList();
var lm = LevelManager.Instance;
for (int frame = 0; frame < 120 / Time.deltaTime && !lm.CanvasAnimator.GetBool("GameOver"); frame++)
{
	if (taps.Contains(frame))
		Input.Tap(new Vector3(Camera.main.pixelWidth / 2, Camera.main.pixelHeight / 2, 0));
	Time.Step();
}
System.Console.WriteLine($"Score {lm.ScoreText.text}, distance {lm.DistanceText.text}, coins {lm.CoinText.text}");
