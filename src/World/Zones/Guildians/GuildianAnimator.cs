/*
 * Drives a guildian's atlas animation component. It plays animations by name and flips the sprite
 * horizontally to face a target.
 */
using AnimatedTextureAtlas;
using UnityEngine;

namespace World.Zones.Guildians
{
	public class GuildianAnimator : MonoBehaviour
	{
		private TexAtlasAnimBase _atlasAnimation;

		public TexAtlasAnimBase TexAtlasAnimation
		{
			get
			{
				if(_atlasAnimation == null)
				{
					_atlasAnimation = GetComponent<TexAtlasAnimBase>();
				}
				return _atlasAnimation;
			}
		}

		private Transform transformRef;

		private GuildianAnimation currentAnimation;

		private void Awake()
		{
			transformRef = GetComponent<Transform>();
		}

		public void PlayAnimation(GuildianAnimation animation)
		{
			// Skipping a repeated request keeps the running animation from restarting. The enum
			// name must match an animation name in the atlas component.
			if (animation == currentAnimation)
			{
				return;
			}
			currentAnimation = animation;
			TexAtlasAnimation.PlayAnimationByName(animation.ToString());
		}

		public void OrientXAxisLocal(Vector3 localDestination)
		{
			float xDelta = localDestination.x - transformRef.localPosition.x;
			// Flipped is set for any target at or to the right of the guildian, including a zero
			// delta. The three Orient methods differ only in which positions they compare.
			TexAtlasAnimation.Flipped = xDelta >= 0;
		}

		public void OrientToWorldDestination(Vector3 worldDestination)
		{
			float xDelta = worldDestination.x - transformRef.position.x;
			TexAtlasAnimation.Flipped = xDelta >= 0;
		}

		public void OrientFromMovement(Vector3 start, Vector3 end)
		{
			float xDelta = end.x - start.x;
			TexAtlasAnimation.Flipped = xDelta >= 0;
		}
	}
}
