/*
 * Drives one runner. Init builds its model, attaches the camera and pointer, and subscribes to
 * step and jump events from its PlayerSynchronizer. While GameController is running and the runner
 * is alive, it moves toward the end point each frame: at full speed for 0.4 s after a step or
 * until a jump ends, and at a tenth of that otherwise. Reaching within 0.1 of the end reports the
 * finish once and pushes the end 2 units further. DestroyCharacter marks the runner dead and
 * reports the collision. Both finishing and dying set fixControl, after which steps and jumps are
 * ignored.
 */
using Telsafen.Runner.Gameplay;
using UnityEngine;
using TelsaFen.Trappist.Client.Util;

namespace Telsafen.Runner.Player
{
    public class PlayerController : MonoBehaviour
    {
        [SerializeField] private bool isYou;
        [SerializeField] private GameObject playerCamera;
        [SerializeField] private float speed;
        [SerializeField] private Transform modelContainer;
        [SerializeField] private GameObject deadParticle;
        [SerializeField] private GameObject selfPointer;
        [SerializeField] private Animator colliderAnimation;

        private Animator modelAnimation;
        private int playerScore;
        private int playerId;

        private GameObject playerModel;
        private Vector3 start;
        private Vector3 end;
        private IControls controls;
        private float lastStepTime;
        private float jumpEndTime;
        private float distance;
        
        public bool IsYou
        {
            get { return isYou; } 
            private set { isYou = value; }
        }

        public bool IsLocal
        {
            get;
            private set;
        }

        public bool IsDead
        {
            get;
            private set;
        }

        #region MonoBehaviour CallBacks
        
        public void Init(int laneId, int modelId, Vector3 startPosition, Vector3 endPosition, PlayerSynchronizer newControls, bool isYouCheck, Camera folloerCamera, string nickName)
        {
            Nickname = nickName;
            isYou = isYouCheck;
            if (IsYou)
            {
                // The shared camera is parented under this runner's camera anchor with its local
                // pose kept, so it follows this runner.
                folloerCamera.transform.SetParent(playerCamera.transform, false);
                selfPointer.SetActive(true);
            }
            else
            {
                selfPointer.SetActive(false);
            }

            // True when this client owns the synchronizer's Photon view.
            IsLocal = newControls.photonView.isMine;
            controls = newControls;
            start = startPosition;
            end = endPosition;
            playerId = laneId;
            // The model is picked by skin index from GameController.PlayerModels and created as a
            // child of this runner.
            playerModel = Instantiate(GameController.Instance.PlayerModels[modelId], transform, false);
            modelAnimation = playerModel.GetComponent<Animator>();
            
            // These subscriptions are removed in OnDisable.
            controls.JumpRecognized += OnJump;
            controls.StepRecognized += OnStep;
        }

        void Update()
        {
            if (!GameController.Instance.IsRunning || IsDead)
            {
                return;
            }

            // For example, with speed 10 and a step at t = 5, the runner keeps speed 10 until t =
            // 5.4, then drops to 1 unless a jump is still running.
            float finalSpeed = Time.time > lastStepTime + WalkTime && Time.time > jumpEndTime ? speed * 0.1f : speed; 
            transform.position = Vector3.MoveTowards(transform.position, end, Time.deltaTime * finalSpeed);
            // fixControl makes the finish fire only once. YouFinish then moves the end 2 units on,
            // so the runner keeps moving past the line.
            if (Vector3.Distance(transform.position, end) < 0.1f && !fixControl)
            {
                YouFinish();
            }
        }

        private void OnDisable()
        {
            controls.JumpRecognized -= OnJump;
            controls.StepRecognized -= OnStep; 
        }

        #endregion
        
        private void OnStep()
        {
            if (!GameController.Instance.IsRunning || fixControl)
            {
                return;
            }
            
            // The collider animator and the model animator get the same trigger, so they stay in
            // step.
            colliderAnimation.SetTrigger(RunTriggerKey);
            modelAnimation.SetTrigger(RunTriggerKey);
            lastStepTime = Time.time;
        }

        private void OnJump()
        {
            if (!GameController.Instance.IsRunning || fixControl)
            {
                return;
            }
            colliderAnimation.SetTrigger(JumpTriggerKey);
            modelAnimation.SetTrigger(JumpTriggerKey);
            // Full speed lasts for the jump animation length, 0.8 s from now.
            jumpEndTime = Time.time + jumpAnimLength;
        }

        bool fixControl = false;

        private void YouFinish()
        {
            fixControl = true;
            end = new Vector3(end.x, end.y, end.z + 2);
            // The collider gets the jump trigger while the model plays its finish animation.
            colliderAnimation.SetTrigger(JumpTriggerKey);
            modelAnimation.SetTrigger(FinishTriggerKey);
            GameController.Instance.FinishedRace(playerId);
        }

        public void DestroyCharacter()
        {
            fixControl = true;
            // IsDead stops Update from moving the runner; the model is hidden and the death
            // particle is shown.
            IsDead = true;
            deadParticle.SetActive(true);
            modelContainer.gameObject.SetActive(false);
            playerModel.SetActive(false);
            GameController.Instance.CollidedObstacle(playerId);
        }

        public void SetRunAnim()
        {
            colliderAnimation.SetTrigger(RunTriggerKey);
            modelAnimation.SetTrigger(RunTriggerKey);
        }

        #region Constants
        
        public const string JumpTriggerKey = "Jump";
        public const string RunTriggerKey = "Run";
        public const string FinishTriggerKey = "Finish";

        public const string CoinTag = "Coin";
        public const string BorderTag = "Border";
        
        /// <summary>
        /// Seconds of full speed after each step.
        /// </summary>
        private const float WalkTime = 0.4f;
        private const float jumpAnimLength = 0.8f;

        public string Nickname { get; set; }

        public double Endtime { get; set; }


        #endregion
    }
}
