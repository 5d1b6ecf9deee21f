/*
 * LeanTween motions for the level icon on the map and for a diamond hit. MoveLevelIconOnMap stores
 * the icon and its next parent, then bobs the icon once; on completion, SetLevelIconParent moves
 * it under the next level object. Later tweens keep it bobbing.
 */
using UnityEngine;

public class GameAnimations : MonoBehaviour {
	[HideInInspector]
	public int tweenID1;
	[HideInInspector]
	public int tweenID2;
	[HideInInspector]
	public int tweenID3;

	GameObject levelIconOnMap;
	GameObject nextParent;

	public void MoveLevelIconOnMap (int currentLevel, GameObject levelIcon, GameObject[] levelsGameObjs){
		levelIconOnMap = levelIcon;
		// currentLevel must be a valid index into levelsGameObjs.
		nextParent = levelsGameObjs [currentLevel];

		// Levels of 200 or more get no animation.
		if (currentLevel < 200) {
			
			levelIcon.transform.localPosition = new Vector3 (0, 0.8f, 0);

			// One ping-pong loop goes up and back once before reparenting; the id is kept in
			// tweenID1.
			tweenID1 = LeanTween.moveLocal (levelIcon, new Vector3 (0, 1.7f, 0), 0.5f).setDelay (0.2f).setLoopPingPong (1).setOnComplete (SetLevelIconParent).id;

			LeanTween.moveLocal(levelIcon, new Vector3 (0, 0.8f, 0), 0.5f).setDelay(1.5f);
			// After a 2 s delay the bobbing repeats without end.
			LeanTween.moveLocal(levelIcon, new Vector3 (0, 1.7f, 0), 0.5f).setDelay(2f).setLoopPingPong(-1);
		}
	}

	void SetLevelIconParent(){
		levelIconOnMap.transform.parent = nextParent.transform;
	}

	public void SimpleLevelIconAnim (GameObject currentLevel, GameObject levelIcon){

		levelIcon.transform.localPosition = new Vector3 (0, 0.8f, 0);

		LeanTween.moveLocal(levelIcon, new Vector3 (0, 1.7f, 0), 0.5f).setDelay(0.2f).setLoopPingPong(-1);
	}

	public void WinDiamondAnim (GameObject targetobj, GameObject arrowObj){

		// Both objects scale up and back once, a short pulse on the target and the arrow.
		LeanTween.scale(targetobj, Vector3.one, 0.25f).setLoopPingPong(1);
		LeanTween.scale(arrowObj, Vector3.one * 1.2f, 0.25f).setLoopPingPong(1);
	}
}
