/*
 * Fills a target GameObject with a guildian view of the type named by a string, using the
 * registered GuildianZoneViewFactory. UI targets, detected by a RectTransform, get the UI variant.
 * World targets get the non-UI variant plus a blob shadow caster that is scaled, offset and
 * rotated by the constants.
 */
using DIFramework;
using ZENDARIX.BlobShadows;
using Inventory.Guildians;
using System;
using UnityEngine;

namespace World.Zones.Guildians.Commands
{
	public static class CreateGuildianZoneViewSCMD
	{
		const float SHADOW_SCALE_X = 5;
		const float SHADOW_SCALE_Z = 7;

		const float SHADOW_X_OFFSET = 0;
		const float SHADOW_Y_OFFSET = 0.05f;
		const float SHADOW_Z_OFFSET = 1.9f;

		const float SHADOW_Y_ROTATION = -45;

		public static void Execute(string guildianTypeString, GameObject targetGameObject)
		{
			GuildianZoneViewFactory viewFactory = AppContext.Instance.DependencyContainer.GetRegisteredInstance<GuildianZoneViewFactory>();

			// Enum.Parse throws if the string names no GuildianType, and the match is case
			// sensitive.
			GuildianType guildianType = (GuildianType)Enum.Parse(typeof(GuildianType), guildianTypeString);
			RectTransform rectTransform = targetGameObject.GetComponent<RectTransform>();
			if(rectTransform != null)
			{
				viewFactory.Initialize(targetGameObject, guildianType, true);
			}
			else
			{
				viewFactory.Initialize(targetGameObject, guildianType, false);

				BlobShadowCaster blobShadowCaster = targetGameObject.AddComponent<BlobShadowCaster>();
				blobShadowCaster.ScaleX = SHADOW_SCALE_X;
				blobShadowCaster.ScaleZ = SHADOW_SCALE_Z;

				blobShadowCaster.LocalPosition = new Vector3(SHADOW_X_OFFSET, SHADOW_Y_OFFSET, SHADOW_Z_OFFSET);
				blobShadowCaster.LocalRotation = new Vector3(0, SHADOW_Y_ROTATION, 0);
			}
		}
	}
}
