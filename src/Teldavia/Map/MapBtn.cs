/*
 * Drives one episode button on the map. It is configured once through SetTutorial or SetLevel,
 * which fix the target scene, the release state and the title. SetStars then feeds the animator,
 * hides the screen object for blocked episodes and counts the star label up. Later clicks reuse
 * this stored state to play an error sound or open the tablet.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using DG.Tweening;
using Teldavia.Persistence;
using Teldavia.Dialogues.Data;
using Teldavia.Challenge.UI;


namespace Teldavia.Map
{
    public class MapBtn : TeldaviaBehaviour, IPointerClickHandler
    {
        [SerializeField] private Animator _baseAnimator;
        [SerializeField] private TextMeshProUGUI _levelLabel;
        [SerializeField] private GameObject _star;
        [SerializeField] private TextMeshProUGUI _starsLabel;
        [SerializeField] private GameObject _tv;

        private int _myLevel;
        private TeldaviaScene _teldaviaScene;
        private int _myStars;
        private int[] _episodeStars;
        private string _title;
        private EpisodeLiberationTypes _myLiberationType;
        private string _episodeStrIndex;

        /// <summary>
        /// All stars are zero, so the label stays at 0/12 and no animation starts.
        /// </summary>
        public void SetTutorial()
        {
            _myLevel = 0;
            _teldaviaScene = TeldaviaScene.E0;
            _myLiberationType = EpisodeLiberationTypes.ALLOW_FOR_TEACHER;
            _title = "Tutorial";
            _levelLabel.text = _title;
            SetStars(new int[] { 0, 0, 0, 0 });
            _tv.SetActive(false);
        }

        /// <summary>
        /// The release type must be set before SetupEpisode, because SetStars reads it. The scene
        /// is E0 plus the level, so level 2 gives E2. Guests are blocked above level 1
        /// whatever the profile says.
        /// </summary>
        public void SetLevel(int level)
        {
            _myLevel = level;
            _teldaviaScene = TeldaviaScene.E0 + _myLevel;
            _episodeStrIndex = _myLevel.ToString();
            _myLiberationType = Singleton<UserProfile>.Instance.conceptMap.episodes[_episodeStrIndex].releaseType;

            if (Singleton<UserProfile>.Instance.IsGuest && _myLevel > 1)
                _myLiberationType = EpisodeLiberationTypes.BLOCK_BY_CONCEPT;

            SetupEpisode();
            GetTitle();
        }

        private void SetupEpisode()
        {
            _levelLabel.text = _myLevel.ToString();
            SetStars(Singleton<UserProfile>.Instance.conceptMap.episodes[_myLevel.ToString()].GetConcepts());
        }

        /// <summary>
        /// Expects at least four entries and sums only the first four, so {3,3,2,0} gives 8.
        /// </summary>
        private void SetStars(int[] episodeStars)
        {
            _myStars = 0;
            _episodeStars = episodeStars;
            for (int i = 0; i < 4; i++)
                _myStars += episodeStars[i];

            _baseAnimator.SetInteger("episode_stars", _myStars);
            _baseAnimator.SetInteger("episode_state", (int)_myLiberationType);

            switch (_myLiberationType)
            {
                case EpisodeLiberationTypes.BLOCK_BY_CONCEPT:
                case EpisodeLiberationTypes.BLOCK_BY_TEACHER:
                    Disable();
                    break;
                default:
                    break;
            }

            _starsLabel.text = "0/12";

            if (_myStars > 0)
                StartCoroutine(AnimStars());
        }

        /// <summary>
        /// Every 0.2 s the label counts up with a punch on the star, stopping once the count passes
        /// the total. With 3 stars it shows 1/12, 2/12 and 3/12, then breaks at 4.
        /// </summary>
        private IEnumerator AnimStars()
        {
            var wait = new WaitForSeconds(0.2f);
            for (int i = 1; i < 13; i++)
            {
                yield return wait;
                if (_myStars < i) break;
                _star.transform.DOPunchScale(Vector3.one * 0.5f, 0.2f, 10, 1.0f);
                _starsLabel.text = string.Format("{0}/12", i);      
            }
        }

        /// <summary>
        /// Clicks are ignored while the tablet is open.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (Tablet.instance.IsOpen) return;

            if (_myLiberationType == EpisodeLiberationTypes.BLOCK_BY_CONCEPT || _myLiberationType == EpisodeLiberationTypes.BLOCK_BY_TEACHER)
            {
                Singleton<AudioManager>.Instance.PlayUISFX(SFX.UI_TABLET_INVALID);
                return;
            }

            MapController.instance.OpenTablet(_teldaviaScene, _episodeStars, _title);
        }

        /// <summary>
        /// Builds the resource path from the game id and level, takes the first dialogue line as
        /// the title, then unloads the asset.
        /// </summary>
        private void GetTitle()
        {
            Game game = Helper.GameID();
            var dialogItemCollection = Resources.Load<DialogueItemCollection>(game.ToString() +"/Episode" + _myLevel);
            _title = dialogItemCollection.dialogues[0].text;
            Resources.UnloadAsset(dialogItemCollection);
        }

        private void Disable()
        {            
            _tv.SetActive(false);
        }
    }
}
