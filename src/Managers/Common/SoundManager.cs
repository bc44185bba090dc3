/*
 * Plays the game's music and sound effects through AudioSource components on named children of
 * this object. Start runs Init, which looks up each child by name, starts the music and applies
 * the stored mute settings; after that, the Play and Stop methods act on the cached sources. Mute
 * changes arrive from HeaderManager's music and sound events, which this object follows only while
 * enabled. Music and effects are muted separately: TurnMusic covers the music source alone, and
 * TurnSound covers every other source.
 */
using UnityEngine;
using Assets.Scripts.Managers.Lobby;

namespace Assets.Scripts.Managers.Common
{
    public class SoundManager : BDontDestroySingleton<SoundManager>
    {
        /// <summary>
        /// Each source is filled only by Init from a child with a matching name, so all stay null
        /// until Start has run and none of the methods below may be used earlier.
        /// </summary>
        private AudioSource _music;
        private AudioSource _dailyBonusSound;
        private AudioSource _wheelSound;
        private AudioSource _wheelWinChip;
        private AudioSource _wheelWinGem;
        private AudioSource _chiabaiSound;
        private AudioSource _chipCollisionSound;
        private AudioSource _countDownSound;
        private AudioSource _demgioSound;
        private AudioSource _joinRoomSound;
        private AudioSource _leaveRoomSound;
        private AudioSource _winSound;
        private AudioSource _raiseAllSound;
        private AudioSource _foldSound;
        private AudioSource _checkSound;
        private AudioSource _raiseSound;
        private AudioSource _colectChipSound;
        private AudioSource _callSound;
        private AudioSource _showCardSound;
        private AudioSource _jackpotSound;
        private AudioSource _winBigPotSound;
        private AudioSource _winSmallPotSound;
        private AudioSource _menuClickSound;
        private AudioSource _spinButtonSound;
        private AudioSource _moneyEffectSound;
        private AudioSource _splitCardSound;
        private AudioSource _turnSound;

        

        private void Start()
        {
            Init();
        }

        private void OnEnable()
        {
            // Each toggle is routed to its own method, so the music and effects settings change
            // independently.
            HeaderManager.OnChangeMusic += TurnMusic;
            HeaderManager.OnChangeSound += TurnSound;
        }

        private void OnDisable()
        {
            HeaderManager.OnChangeMusic -= TurnMusic;
            HeaderManager.OnChangeSound -= TurnSound;
        }

        /// <summary>
        /// Sources are looked up first and settings applied last, because TurnSound and TurnMusic
        /// write to every source and need all of them set.
        /// </summary>
        private void Init()
        {
            // Transform.Find searches direct children by name, so each named child must exist; a
            // missing one makes GetComponent run on null and throw, and the rest of Init is
            // skipped.
            this._music = this.transform.Find("Music").GetComponent<AudioSource>();
            this._dailyBonusSound = this.transform.Find("DailyBonus").GetComponent<AudioSource>();
            this._wheelSound = this.transform.Find("Wheel").GetComponent<AudioSource>();
            this._chiabaiSound = this.transform.Find("ChiaBai").GetComponent<AudioSource>();
            this._chipCollisionSound = this.transform.Find("ChipCollision").GetComponent<AudioSource>();
            this._countDownSound = this.transform.Find("CountDown").GetComponent<AudioSource>();
            this._demgioSound = this.transform.Find("Demgio").GetComponent<AudioSource>();
            this._joinRoomSound = this.transform.Find("JoinRoom").GetComponent<AudioSource>();
            this._leaveRoomSound = this.transform.Find("LeaveRoom").GetComponent<AudioSource>();
            this._winSound = this.transform.Find("Win").GetComponent<AudioSource>();
            this._raiseAllSound = this.transform.Find("RaiseAll").GetComponent<AudioSource>();
            this._foldSound = this.transform.Find("Fold").GetComponent<AudioSource>();
            this._showCardSound = this.transform.Find("ShowCard").GetComponent<AudioSource>();
            this._jackpotSound = this.transform.Find("Jackpot").GetComponent<AudioSource>();
            this._winBigPotSound = this.transform.Find("WinBigPot").GetComponent<AudioSource>();
            this._winSmallPotSound = this.transform.Find("WinSmallPot").GetComponent<AudioSource>();
            this._turnSound = this.transform.Find("Turn").GetComponent<AudioSource>();

            this._menuClickSound = this.transform.Find("MenuClick").GetComponent<AudioSource>();
            this._spinButtonSound = this.transform.Find("SpinButton").GetComponent<AudioSource>();
            this._wheelWinChip = this.transform.Find("WheelWinChip").GetComponent<AudioSource>();
            this._wheelWinGem = this.transform.Find("WheelWinGem").GetComponent<AudioSource>();
            this._colectChipSound = this.transform.Find("ColectChip").GetComponent<AudioSource>();
            this._callSound = this.transform.Find("Call").GetComponent<AudioSource>();
            this._checkSound = this.transform.Find("Check").GetComponent<AudioSource>();
            this._raiseSound = this.transform.Find("Raise").GetComponent<AudioSource>();
            this._moneyEffectSound = this.transform.Find("MoneyEffect").GetComponent<AudioSource>();
            this._splitCardSound = this.transform.Find("SplitCard").GetComponent<AudioSource>();

            // Music starts before the stored settings are applied, so it plays even when muted,
            // and TurnMusic then only silences it.
            this.PlayMusic();
            // The argument is isOff, so a stored "1" leaves the sources audible and any other
            // stored value mutes them.
            this.TurnSound(PlayerPrefs.GetString("isSoundOn") != "1");
            this.TurnMusic(PlayerPrefs.GetString("isMusicOn") != "1");
        }

        #region Public functions

        /// <summary>
        /// AudioSource.Play restarts a clip that is already playing, so repeated calls to these
        /// Play methods start the sound over rather than layering it.
        /// </summary>
        public void PlayMusic()
        {
            _music.Play();
        }

        public void PlaySplitCard()
        {
            _splitCardSound.Play();
        }

        public void PlayDailyBonus()
        {
            this._dailyBonusSound.Play();
        }

        public void PlayMoneyEff()
        {
            this._moneyEffectSound.Play();
        }

        public void PlayWheel()
        {
            this._wheelSound.Play();
        }

        /// <summary>
        /// Only the wheel sound and the music can be stopped from here; the other effects have Play
        /// methods alone.
        /// </summary>
        public void StopWheel()
        {
            this._wheelSound.Stop();
        }

        public void PlayChiaBai()
        {
            this._chiabaiSound.Play();
        }

        public void PlayChipCol()
        {
            this._chipCollisionSound.Play();
        }

        public void PlayCountDown()
        {
            this._countDownSound.Play();
        }

        public void PlayDemgio()
        {
            this._demgioSound.Play();
        }

        public void PlayJoinRoom()
        {
            this._joinRoomSound.Play();
        }

        public void PlayLeaveRoom()
        {
            this._leaveRoomSound.Play();
        }

        public void PlayWin()
        {
            this._winSound.Play();
        }

        public void PlayRaiseAll()
        {
            this._raiseAllSound.Play();
        }

        public void PlayFold()
        {
            this._foldSound.Play();
        }

        public void PlayShowCard()
        {
            this._showCardSound.Play();
        }

        public void PlaySpinButton()
        {
            this._spinButtonSound.Play();
        }

        public void PlayWheelWinChip()
        {
            this._wheelWinChip.Play();
        }

        public void PlayWheelWinGem()
        {
            this._wheelWinGem.Play();
        }

        public void PlayCallSound()
        {
            this._callSound.Play();
        }

        public void PlayCheckSound()
        {
            this._checkSound.Play();
        }

        public void PlayColectChip()
        {
            this._colectChipSound.Play();
        }

        public void PlayRaiseSound()
        {
            this._raiseSound.Play();
        }

        public void PlayMenuClick()
        {
            this._menuClickSound.Play();
        }

        public void PlayBigPotWin()
        {
            this._winBigPotSound.Play();
        }

        public void PlaySmallPotWin()
        {
            this._winSmallPotSound.Play();
        }

        public void PlayTurn()
        {
            this._turnSound.Play();
        }

        public void PlayJackpot()
        {
            this._jackpotSound.Play();
        }

        /// <summary>
        /// Stops playback, unlike TurnMusic, which only mutes; a later PlayMusic starts the clip
        /// from the beginning.
        /// </summary>
        public void StopMusic()
        {
            _music.Stop();
        }

        /// <summary>
        /// True mutes the music; the music source is kept out of TurnSound, so this setting stands
        /// on its own.
        /// </summary>
        public void TurnMusic(bool isOff)
        {
            _music.mute = isOff;
        }

        /// <summary>
        /// Mutes or unmutes every effect source; a new source field must also be added here, or it
        /// ignores the sound setting.
        /// </summary>
        public void TurnSound(bool isOff)
        {
            

            _dailyBonusSound.mute = isOff;
            _wheelSound.mute = isOff;
            _winSound.mute = isOff;
            _foldSound.mute = isOff;
            _joinRoomSound.mute = isOff;
            _leaveRoomSound.mute = isOff;
            _raiseAllSound.mute = isOff;
            _demgioSound.mute = isOff;
            _countDownSound.mute = isOff;
            _chiabaiSound.mute = isOff;
            _showCardSound.mute = isOff;
            _chipCollisionSound.mute = isOff;
            _jackpotSound.mute = isOff;
            _winBigPotSound.mute = isOff;
            _winSmallPotSound.mute = isOff;
            _menuClickSound.mute = isOff;
            _spinButtonSound.mute = isOff;
            _turnSound.mute = isOff;
            _wheelWinChip.mute = isOff;
            _wheelWinGem.mute = isOff;
            _moneyEffectSound.mute = isOff;
            _colectChipSound.mute = isOff;
            _checkSound.mute = isOff;
            _callSound.mute = isOff;
            _raiseSound.mute = isOff;
            _splitCardSound.mute = isOff;
        }
        #endregion
    }
}
