/*
 * Runs a two-choice bonus pick with a rotating orb scene, a balance animator and timed sounds,
 * built on the single-pick base. Init hooks PickDelegate to each button, fills the two counters
 * from the AboutBalanceOfFortune model, starts the endless orb rotation and hides the buttons
 * until Show. PickDelegate records the pressed button's name in ButtonName and starts SendPick.
 * SendPick stops looping sounds, disables the buttons and waits for the network request. It then
 * uses ButtonName to choose the free-game or credit visuals, and finally calls Hide, which clears
 * GameActive and lets WaitForPick finish.
 */
using UnityEngine;

using System.Collections;

using Newtonsoft.Json;

namespace GameEngine2.Strategies {
    /// <summary>
    /// Pick round with two options: button "0" is free games, any other name is the credit prize.
    /// The round ends when GameActive goes false, not the base class's roundActive flag.
    /// </summary>
    public class BalanceOfFortuneStrategy : SimpleSinglePickGameStrategy {

        protected GameObject bonusCamera;
        protected GameObject winDialog;
        protected GameObject bofAnimatorGO;
        protected GameObject orbs;
        protected Animator bofAnimator;

        protected bool GameActive;

        protected string balCreditTransSFX = string.Empty;
        protected string balSweepSFX = string.Empty;
        protected string balButtonSFX = string.Empty;
        protected string balPickFeatSFX = string.Empty;
        protected string sBalPickSFX = string.Empty;

        /// <summary>
        /// Init overwrites both counts from the model before they are shown.
        /// </summary>
        protected long SuperSpins = 999;
        protected int Freespins = 999;

        /// <summary>
        /// PickDelegate writes this and SendPick reads it after the network request, so it carries
        /// the pick across the wait.
        /// </summary>
        string ButtonName = string.Empty;

        #region GETTERS and SETTERS

        public GameObject BonusCamera {
            get {
                return bonusCamera;
            }
            set {
                bonusCamera = value;
            }
        }

        public GameObject WinDialog {
            get {
                return winDialog;
            }
            set {
                winDialog = value;
            }
        }

        public GameObject BofAnimatorGO {
            get {
                return bofAnimatorGO;
            }
            set {
                bofAnimatorGO = value;
            }
        }

        public GameObject Orbs {
            get {
                return orbs;
            }
            set {
                orbs = value;
            }
        }

        public string BalCreditTransSFX {
            get {
                return balCreditTransSFX;
            }
            set {
                balCreditTransSFX = value;
            }
        }

        public string BalSweepSFX {
            get {
                return balSweepSFX;
            }
            set {
                balSweepSFX = value;
            }
        }

        public string BalButtonSFX {
            get {
                return balButtonSFX;
            }
            set {
                balButtonSFX = value;
            }
        }

        public string BalPickFeatSFX {
            get {
                return balPickFeatSFX;
            }
            set {
                balPickFeatSFX = value;
            }
        }

        public string SBalPickSFX {
            get {
                return sBalPickSFX;
            }
            set {
                sBalPickSFX = value;
            }
        }

        #endregion



        #region PROVIDED METHODS
        /// <summary>
        /// Index 0 must be the free-games button, holding an FSAvailable child, and index 1 the
        /// credit button, holding a SuperFreeGames child; fewer than two pick objects fails here.
        /// </summary>
        public override void Init() {
            for(int i = 0; i < PickObjects.Count; ++i) {
                PickObjects[i].GetComponentInChildren<ScalingButton>().ButtonPressedEvent += PickDelegate;
            }

            // Reads the counts shown on the two buttons; the displayed text is just their
            // ToString.
            var model = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ModelStrategies.AboutBalanceOfFortuneModelStrategy>(string.Empty, string.Empty, true);
            Freespins = model.AboutBalanceOfFortune.FreeSpins;
            SuperSpins = model.AboutBalanceOfFortune.SuperSpins;
            pickObjects[0].transform.Find("FSAvailable").GetComponent<tk2dTextMesh>().text = Freespins.ToString();
            pickObjects[1].transform.Find("SuperFreeGames").GetComponent<tk2dTextMesh>().text = SuperSpins.ToString();
            // The speed is set before the clip is played at the end of Init, so the camera move
            // runs at 1.25 times its normal rate.
            bonusCamera.GetComponent<Animation>().GetComponent<Animation>()["cameraAnim02"].speed = 1.25f;

            bofAnimator = BofAnimatorGO.GetComponent<Animator>();
            // The rotation coroutine never exits on its own and keeps running for as long as this
            // behaviour runs coroutines.
            StartCoroutine(RotateOrbsOnBase());

            // Buttons stay hidden until Show turns them and their parents back on.
            foreach(GameObject button in PickObjects) {
                button.SetActive(false);
            }

            bonusCamera.GetComponent<Animation>().Play("cameraAnim02");
        }

        public IEnumerator RotateOrbsOnBase() {
            float angle = 0f;
            while(true) {
                // The % binds to 15f * Time.deltaTime only, so each frame adds about 15 degrees
                // per second of frame time. At 60 fps that is about 0.25 degrees per frame. The
                // angle itself keeps growing, and Euler handles angles past 360.
                angle += 15f * Time.deltaTime % 360f;
                orbs.transform.rotation = Quaternion.Euler(new Vector3(0f, -angle, 0f));
                yield return null;
            }
        }

        /// <summary>
        /// Sets GameActive rather than roundActive, because WaitForPick here watches GameActive.
        /// </summary>
        public override void Show() {

            GameActive = true;
            foreach(GameObject button in PickObjects) {
                button.transform.Find("PanelGlowIdle").gameObject.SetActive(true);
                button.SetActive(true);
                button.transform.parent.gameObject.SetActive(true);
            }

            foreach(GameObject obj in PickObjects) {
                obj.GetComponentInChildren<ScalingButton>().SetButtonEnabled(true);
            }

        }

        public override void Hide() {

            GameActive = false;
        }

        /// <summary>
        /// Ends only when Hide clears GameActive; roundActive is ignored here.
        /// </summary>
        public override IEnumerator WaitForPick() {
            while(GameActive) {
                yield return null;
            }
        }

        /// <summary>
        /// Fades the orb material's red, green and blue to finalColor over one second, using frame
        /// time.
        /// </summary>
        IEnumerator LerpOrbsColor(Color finalColor) {

            Transform OrbsToColor = orbs.transform.Find("optimized_scene_mesh/orbs").transform;
            Color startingColor = OrbsToColor.GetComponent<Renderer>().material.color;
            Color updatedColor = new Color();

            float elapsedTime = 0.0f;
            float dt = 0.0f;
            float duration = 1.0f;

            while(elapsedTime < duration) {
                elapsedTime += Time.deltaTime;
                // On the last frame dt can go past 1, and Mathf.Lerp clamps it to 1.
                dt = elapsedTime / duration;
                updatedColor.r = Mathf.Lerp(startingColor.r, finalColor.r, dt);
                updatedColor.g = Mathf.Lerp(startingColor.g, finalColor.g, dt);
                updatedColor.b = Mathf.Lerp(startingColor.b, finalColor.b, dt);
                OrbsToColor.GetComponent<Renderer>().material.color = updatedColor;

                yield return null;
            }
            // Sets the exact target once the loop ends, whatever the last frame's fraction was.
            OrbsToColor.GetComponent<Renderer>().material.color = finalColor;
        }

        public virtual void PickDelegate(BaseButton button) {
            ReplyWrapper reply = new ReplyWrapper();
            // If the name does not parse, TryParse sets Choice to 0 and the JSON still carries 0.
            if(int.TryParse(button.name, out reply.Choice)) {
            } else {
                UnityEngine.Debug.Log("String could not be parsed.");
            }
            string jsonData = JsonConvert.SerializeObject(reply);

            foreach(GameObject buttonObject in PickObjects) {
                if(buttonObject.GetComponent<Animator>())
                    buttonObject.GetComponent<Animator>().Play("NotSelected");
            }

            // The branch in SendPick compares this string, so a button named "0" selects free
            // games.
            ButtonName = string.Empty;

            if(button.transform.parent.gameObject.GetComponent<Animator>())
                button.transform.parent.gameObject.GetComponent<Animator>().Play("Selected");

            ButtonName = button.name;

            // The first element is the endpoint and the second is the JSON body, for example
            // {"Choice":1} for a button named "1".
            StartCoroutine(SendPick(new string[]{ EndPoint, jsonData }));

        }

        /// <summary>
        /// Unlike the base version, this has no fixed delay before sending, and it waits for the
        /// request coroutine before branching on ButtonName.
        /// </summary>
        public virtual IEnumerator SendPick(string[] stringParams) {

            SoundEventData eventData = new SoundEventData();
            eventData.Handler = SoundEventData.SoundEventHandler.StopAllLoopingSoundEffects;

            // Silences looping effects as soon as a pick starts.
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, eventData);

            // The buttons are disabled here rather than in PickDelegate, together with their idle
            // glow.
            foreach(GameObject obj in PickObjects) {
                obj.GetComponentInChildren<ScalingButton>().SetButtonEnabled(false);
                obj.transform.Find("PanelGlowIdle").gameObject.SetActive(false);
            }

            yield return StartCoroutine(NetworkController.GetInstance().processRequest("GenericNetworkStrategy", "SendRequest", stringParams));

            // Only the exact string "0" takes the free-game branch. Any other name, including one
            // that failed to parse, takes the credit branch.
            if(ButtonName == "0") //Free Game Selection
            {
                StartCoroutine(LerpOrbsColor(new Color(0.0f, 0, 1.0f)));
                bofAnimator.SetBool("fg_select", true);
                pickObjects[0].transform.Find("PanelGlowSelected").gameObject.SetActive(true);
                BofAnimatorGO.transform.Find("Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
                BofAnimatorGO.transform.Find("Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
                BofAnimatorGO.transform.Find("Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/BalanceBigLensFlareFreeGame").gameObject.SetActive(true);
                Orbs.transform.Find("Ground/Base/Base_End/OrbsGlowBlue").gameObject.SetActive(true);
                PlaySoundEffect(BalButtonSFX);
                // In both branches the sounds run at 0 s, 3.5 s and 4 s after the request returns.
                yield return new WaitForSeconds(3.5f);
                PlaySoundEffect(BalSweepSFX);
                yield return new WaitForSeconds(0.5f);
                PlaySoundEffect(BalCreditTransSFX);


            } else //Credit Selection
              {
                StartCoroutine(LerpOrbsColor(new Color(1.0f, 0, 0)));
                bofAnimator.SetBool("cp_select", true);
                pickObjects[1].transform.Find("PanelGlowSelected").gameObject.SetActive(true);
                BofAnimatorGO.transform.Find("Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/BalanceBigLensFlareCreditPrize").gameObject.SetActive(true);
                BofAnimatorGO.transform.Find("Ground/Body/Arm_ALL/Arm_L/Plate_L/TextL/ScalePlaqueGlowIdleFreeGame").gameObject.SetActive(false);
                BofAnimatorGO.transform.Find("Ground/Body/Arm_ALL/Arm_R/Plate_R/TextR/ScalePlaqueGlowIdleCreditPrize").gameObject.SetActive(false);
                Orbs.transform.Find("Ground/Base/Base_End/OrbsGlowRed").gameObject.SetActive(true);
                PlaySoundEffect(SBalPickSFX);
                yield return new WaitForSeconds(3.5f);
                PlaySoundEffect(BalSweepSFX);
                yield return new WaitForSeconds(0.5f);
                PlaySoundEffect(BalCreditTransSFX);

            }
            // Hide here only clears GameActive and does not deactivate the buttons, unlike the
            // base Hide.
            winDialog.SetActive(false);
            Hide();

        }

        /// <summary>
        /// An empty name dispatches nothing, so an SFX property that was never set stays silent.
        /// </summary>
        protected void PlaySoundEffect(string soundName) {
            if(soundName != string.Empty) {
                SoundEventData eventData = new SoundEventData();
                eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                eventData.SoundName = soundName;
                GE2GameManager.GetInstance().Events.DispatchEvent(GameEngine2.GameEvents.CoreEvents.SOUND_EVENT, eventData);
            }
        }

        #endregion
    }
}
