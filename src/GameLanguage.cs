/*
 * Holds the menu texts, filled in Awake in Spanish when the device's system language is Spanish
 * and in English otherwise. Other scripts read the strings through the static instance, so they
 * should do it after Awake, for example in Start. Strings stay empty until Awake runs.
 */
using UnityEngine;

public class GameLanguage : MonoBehaviour {

	/// <summary>
	/// Each Awake overwrites this, so the last GameLanguage to wake is the one shared. It is null
	/// before any Awake.
	/// </summary>
	public static GameLanguage instance;

	[HideInInspector]
	public string menuWin_title = string.Empty;
	[HideInInspector]
	public string menuWin_message = string.Empty;
	[HideInInspector]
	public string menuGameOver_title = string.Empty;
	[HideInInspector]
	public string menuGameOver_messageArrow = string.Empty;
	[HideInInspector]
	public string menuGameOver_messageApple = string.Empty;
	[HideInInspector]
	public string menuBuy_title = string.Empty;
	[HideInInspector]
	public string menuBuy_message = string.Empty;
	[HideInInspector]
	public string menuPause_title = string.Empty;
	[HideInInspector]
	public string menuPause_message = string.Empty;
	[HideInInspector]
	public string menuConfig_title = string.Empty;
	[HideInInspector]
	public string menuConfig_Facebook = string.Empty;
	[HideInInspector]
	public string menuConfig_Sound = string.Empty;
	[HideInInspector]
	public string menuConfig_BackMessage = string.Empty;
	[HideInInspector]
	public string menuConfig_messageExit = string.Empty;
	[HideInInspector]
	public string menuConfigExit_message = string.Empty;
	[HideInInspector]
	public string menuConfigExit_messageNo = string.Empty;
	[HideInInspector]
	public string menuConfigExit_messageYes = string.Empty;
	[HideInInspector]
	public string menuRating_message = string.Empty;
	[HideInInspector]
	public string menuRating_messageYes = string.Empty;
	[HideInInspector]
	public string menuRating_messageNo = string.Empty;
	[HideInInspector]
	public string menuRating_messageLater = string.Empty;

	void Awake(){
		instance = this;

		// Only an exact Spanish system language matches; every other language gets the English
		// texts.
		if(Application.systemLanguage == SystemLanguage.Spanish){
			menuWin_title = "Ganaste!";
			menuWin_message = "La travesia continua!";
			menuGameOver_title = "Perdiste";
			menuGameOver_messageArrow = "Compra mas flechas!";
			// The apple game-over message and the shop message are empty in both languages.
			menuGameOver_messageApple = string.Empty;
			menuBuy_title = "Tienda";
			menuBuy_message = string.Empty;
			menuPause_title = "Pausa";
			menuPause_message = "Vamos, continua!";
			menuConfig_title = "Menu";
			// "\n" splits the text over two lines wherever it is shown.
			menuConfig_Facebook = "Danos \n un like!";
			menuConfig_Sound = "Sonido";
			menuConfig_BackMessage = "Volver";
			menuConfig_messageExit = "Salir";
			menuConfigExit_message = "Estas seguro/a ?";
			menuConfigExit_messageNo = "No";
			menuConfigExit_messageYes = "Si";
			// Kept on one line in source; the line break is only in the displayed text.
			menuRating_message = "Te gustó?,\n danos 5 estrellas!";
			menuRating_messageYes = "Si";
			menuRating_messageNo = "No";
			menuRating_messageLater = "Luego";

		} else {
			menuWin_title = "You Win!";
			menuWin_message = "The adventure continues!";
			menuGameOver_title = "Game Over";
			menuGameOver_messageArrow = "Buy more arrows!";
			menuGameOver_messageApple = string.Empty;
			menuBuy_title = "Shop";
			menuBuy_message = string.Empty;
			menuPause_title = "Pause";
			menuPause_message = "Come on, Let's go!";
			menuConfig_title = "Menu";
			menuConfig_Facebook = "Give us\n a like!";
			menuConfig_Sound = "Sound";
			menuConfig_BackMessage = "Back";
			menuConfig_messageExit = "Exit";
			menuConfigExit_message = "Are you sure?";
			menuConfigExit_messageNo = "No";
			menuConfigExit_messageYes = "Yes";
			menuRating_message = "Like us?,\n Rate us!";
			menuRating_messageYes = "Yes";
			menuRating_messageNo = "No";
			menuRating_messageLater = "Later";
		}
	}
}
