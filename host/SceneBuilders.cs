// The scenes of the game as the host builds them: each builder makes only the root objects and
// components that the game's code finds or needs. Serialized fields are filled by the Unity
// stand-in while a builder runs; a builder sets only what the scene itself would set.
using System.Reflection;
using AppSceneManagement;
using Boot;
using LoginCreate;
using Tutorial;
using World;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public static partial class SceneBuilders
	{
		public static void Register(bool dev)
		{
			SceneManager.Register("Boot", () =>
			{
				BootSceneView view = new GameObject("BootSceneView").AddComponent<BootSceneView>();
				view.ForcePlatformDev = dev;
				Field<Component>(view, "errorText").transform.SetParent(Field<Transform>(view, "errorContainer"), false);
			});
			SceneManager.Register("Transition", () => { });
			SceneManager.Register("LoginCreate", () =>
			{
				new GameObject("AppSceneRoot").AddComponent<AppSceneRoot>().gameObject.AddComponent<LoginCreateSceneStartup>();
				LoginCreateView view = new GameObject("LoginCreateView").AddComponent<LoginCreateView>();
				view.LoginRequiredContainer.gameObject.SetActive(false);
			});
			SceneManager.Register("World", () => new GameObject("AppSceneRoot").AddComponent<AppSceneRoot>().gameObject.AddComponent<WorldSceneStartup>());
			RegisterZones();
			RegisterVaultAndCastle();
		}

		/// <summary>The tutorial step that a press of this button completes, as the scene wires it.</summary>
		static void TutorialButton(Button button, TutorialStep step)
		{
			ButtonTutorialView view = button.gameObject.AddComponent<ButtonTutorialView>();
			typeof(ButtonTutorialView).GetField("tutorialStepID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, (int)step);
		}

		/// <summary>A serialized private field of a scene object, as the scene file would wire it.</summary>
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}
	}
}
