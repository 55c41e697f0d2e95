/*
 * Sorts the screen into one of four aspect classes from width divided by height, then sets static
 * margins and the UI scale that BaseWindow applies to windows. Init must run after Settings.Init,
 * because the tablet classes read Settings.instance.
 */
using UnityEngine;

public class ScaleManager : MonoBehaviour {

	public enum RatioType {
		Ipad,
		AndroidTablet, 
		HD,
		Wide
	}

	public static RatioType screenRatio;
	public static float uiScale = 1;

	//Camera
	public static int leftMargin;
	public static int rightMargin;
	public static int leftGameUIMargin;
	public static float menuCameraAdjust;

	public static void Init(){
		GetRatios ();
	}
	private static void GetRatios(){
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		// For example, 4:3 gives 1.33 (Ipad), 16:10 gives 1.6 (AndroidTablet), 16:9 gives 1.78
		// (HD) and 19.5:9 gives 2.17 (Wide); ratios from 1.35 to 1.4 and from 1.7 to 1.8 also fall
		// to HD.
		float ratio = screenWidth / screenHeight;
		if (ratio > 1.8f) {
			screenRatio = RatioType.Wide;
		}
		else if (ratio < 1.35f) {
			screenRatio = RatioType.Ipad;
		} else if(ratio > 1.4f && ratio <1.7f) {
			screenRatio = RatioType.AndroidTablet;
		}else {
			screenRatio = RatioType.HD;
		}
		if(screenRatio == RatioType.Wide) {
			leftMargin = 170;
			rightMargin = -70;
			leftGameUIMargin = 30;
			menuCameraAdjust = 2;
			leftMargin = 80;
			menuCameraAdjust = 1;
		}
		// HD and Wide screens keep uiScale at 1.
		if(screenRatio == RatioType.Ipad || screenRatio == RatioType.AndroidTablet){
			uiScale = Settings.instance.tabletUiScale;
		}
	}
}
