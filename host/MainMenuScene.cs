// The "MainMenu" scene: the menu's state machine and windows, the singletons kept through level loads, a camera.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void MainMenu()
		{
			Obj("MainMenuGameStateMachine", typeof(MainMenuGameStateMachine));
			MenuSingletons();
			Obj("PlayerSaveManager", typeof(PlayerSaveManager));
			PrefabContainerObject();
			var gui = new GameObject("MainMenuGUI");
			var menu = Add<MainMenuGUI>(gui);
			menu.MenuSound = Clip("Menu Sound");
			menu.ErrorSound = Clip("Error Sound");
			menu.LogoTexture = Tex();
			menu.BuyMeTexture = Tex();
			Add<OptionsGUI>(gui);
			Add<AchievementsGUI>(gui);
			Add<AboutGUI>(gui);
			// SoundManager plays the menu's sounds through the camera's parent.
			var camera = Child(Obj("Camera Rig", typeof(AudioSource)), "Main Camera", typeof(Camera), typeof(CameraOptions), typeof(SoundManager));
			camera.tag = "MainCamera";
			Add<GlowGrid>(camera).glowglobe = glowglobe;
		}
	}
}
