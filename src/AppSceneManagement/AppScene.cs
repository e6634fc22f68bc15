using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AppSceneManagement
{
	public class AppScene
	{
		// Normal App Scenes.
		
		public static readonly AppScene BOOT = new AppScene("Boot");
		public static readonly AppScene TRANSITION = new AppScene("Transition");
		public static readonly AppScene LOGINCREATE = new AppScene("LoginCreate");
		public static readonly AppScene WORLD = new AppScene("World");
		public static readonly AppScene CARD_CASTLE = new AppScene("CardCastle");
		public static readonly AppScene CHEST_INVENTORY = new AppScene("ChestInventory");

		public string Name { get; private set; }

		public AppScene(string name)
		{
			Name = name;	

			if (sceneNameToAppScene == null)
				sceneNameToAppScene = new Dictionary <string, AppScene>();

			if(sceneNameToAppScene.ContainsKey(name))
				throw new Exception("App Scene names must be unique: " + name);
			
			sceneNameToAppScene.Add(name, this);
		}
			
		private static Dictionary<string, AppScene> sceneNameToAppScene;

		public static AppScene GetAppSceneByName(string name)
		{
			return sceneNameToAppScene[name];
		}

		public static bool HasSceneWithName(string name) {
			return sceneNameToAppScene.ContainsKey(name);
		}

		public static string[] GetAllAppSceneNames ()
		{
			string[] names = new string[sceneNameToAppScene.Keys.Count];
			sceneNameToAppScene.Keys.CopyTo(names, 0);
			return names;
		}
	}
}
