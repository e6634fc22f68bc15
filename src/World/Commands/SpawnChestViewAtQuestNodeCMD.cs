/*
 * Animates a chest that was just earned at a quest node. Execute asks SpawnChestViewCMD for a
 * chest view. The callbacks then run one after another: place the chest at the node and jump it to
 * a random drop point, play impact particles and scale it up, wait, and finally hand it off to
 * play its destroy particles and remove itself. The view's animation component and the running
 * tween are kept in fields so each callback can pick up where the last one stopped.
 */
using System;
using System.Collections;
using UnityEngine;
using Inventory.Chests;
using Inventory.Chests.Commands;
using World.Zones.Chests;
using World.Zones.Quests;
using CoRoutine;
using DIFramework;
using DG.Tweening;

namespace World.Commands 
{
    public class SpawnChestViewAtQuestNodeCMD
    {
        private const float SCALE = 3.0f;
        private const float JUMP_DURATION = 0.5f;
        private const float SCALE_DURATION = 1.5f;
        private const float JUMP_HEIGHT = 15.0f;
        private const float CHEST_DESTROY_DELAY_SEC = 0.5f;
        /// <summary>
        /// The chest starts at unit scale so that the later DOScale grows it from 1 to SCALE.
        /// </summary>
        private static readonly Vector3 SPAWN_SCALE = new Vector3(1.0f, 1.0f, 1.0f);

        private QuestNodeController questNodeController;
        private ChestItemModel chestItemModel;
        private CoRoutineRunner coRoutineRunner;

        private ChestZoneViewAnimation chestZoneViewAnimation;
        private Tweener scaleTween;

        public SpawnChestViewAtQuestNodeCMD(QuestNodeController questNodeController, ChestItemModel chestItemModel)
        {
            this.questNodeController = questNodeController;
            this.chestItemModel = chestItemModel;

            coRoutineRunner = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();
        }
        
        public void Execute()
        {
            new SpawnChestViewCMD(chestItemModel, true, onChestSpawned).Execute();
        }

        private void onChestSpawned(ChestView chestView, ChestItemModel chestItemModel)
        {
            // The spawned chest must carry a ChestZoneViewAnimation.
            chestZoneViewAnimation = chestView.gameObject.GetComponent<ChestZoneViewAnimation>();

            Vector3 spawnPoint = questNodeController.QuestNodeZoneView.transform.position;
            // The drop point is added to the node's world position as a plain offset, without
            // applying the node's rotation.
            Vector3 targetSpawnPoint = spawnPoint + questNodeController.QuestNodeModel.CurrentQuestModel.GetRandomChestDropPointLocal();
            chestZoneViewAnimation.transform.localScale = SPAWN_SCALE;
            chestZoneViewAnimation.transform.position = spawnPoint;

            //animate the chest along the path and afterwards play particles for scale in...
            Sequence tween = chestZoneViewAnimation.transform.DOJump(targetSpawnPoint, 
                                                                     JUMP_HEIGHT, 
                                                                     1, 
                                                                     JUMP_DURATION);

            tween.SetEase(Ease.InCubic);
            tween.OnComplete(onJupmpCompleted);
        }

        private void onJupmpCompleted()
        {
            chestZoneViewAnimation.PlayImpactParticles();
            // A float argument scales all three axes to 3 over 1.5 seconds.
            scaleTween = chestZoneViewAnimation.transform.DOScale(SCALE, SCALE_DURATION);
            scaleTween.OnComplete(onScaleTweenCompleted);
        }

        private void onScaleTweenCompleted()
        {
            // This command is not a MonoBehaviour, so the delay coroutine runs on the shared
            // runner.
            coRoutineRunner.StartCoroutine(destroyChestViewAfterDelay());
        }

        private IEnumerator destroyChestViewAfterDelay()
        {
            yield return new WaitForSeconds(CHEST_DESTROY_DELAY_SEC);

            // From here the chest view destroys itself after its particles finish.
            chestZoneViewAnimation.PlayParticlesAndDestroy();
        }
    }
}
