/*
 * Drives the login screen. The panel stays locked until the asset bundle manager reports its
 * essential bundles downloaded; a static flag lets later OnEnable calls unlock it at once. Login
 * checks its input in a fixed order, stores the remember-me choice and sends the credentials to
 * the connection manager. ReturnResponseLoginValidate handles the reply and, when there is none,
 * falls back to a locally stored profile and password hash. After a successful login it waits for
 * the profile's concept map update event, then fades into the intro scene or the map.
 */
using Teldavia;
using Teldavia.Assetbundle;
using Teldavia.Network;
using Teldavia.Persistence;
using Teldavia.UI;
using Teldavia.UI.Assetbundle;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Teldavia
{
    public class LoginController : TeldaviaBehaviour
    {
        public static LoginController instance;
        /// <summary>
        /// Static, so once true it stays true for later instances of this controller, and their
        /// OnEnable enables the panel directly.
        /// </summary>
        private static bool _essentialsDownloaded;

        [SerializeField] TMP_InputField _userField;
        [SerializeField] TMP_InputField _passField;            
        [SerializeField] Toggle _rememberUser;
        [SerializeField] Button _sendButton;

        [SerializeField] CanvasGroup _loginCanvasGroupPanel;

        [SerializeField] PlayerSelection _playerSelection;
        [SerializeField] Toggle _guestMode;

        void Awake()
        {
            // The handler unsubscribes itself, so one download notification unlocks the panel
            // once.
            AssetbundlesManager.Instance.OnEssentialsDownloaded += Instance_OnEssentialsDownloaded;
        }

        private void Instance_OnEssentialsDownloaded()
        {
            AssetbundlesManager.Instance.OnEssentialsDownloaded -= Instance_OnEssentialsDownloaded;
            _essentialsDownloaded = true;
            EnableLoginPanel();
        }

        /// <summary>
        /// Covers the case where the download finished before this object was enabled.
        /// </summary>
        private void OnEnable()
        {
            if (_essentialsDownloaded) EnableLoginPanel();
        }

        public void Login()
        {
            // First check: without essential bundles it shows an error whose OK action opens the
            // asset bundle settings panel, and nothing else runs.
            if (!AssetbundlesManager.Instance.HasEssentialsLoaded())
            {
                AudioManager.Instance.PlayUISFX(SFX.UI_TABLET_INVALID);

                FeedbackUI.Instance
                    .SetButtons(true, false, false, false).
                    SetOKFeedback(
                        () =>
                        {
                            AssetbundlesSettings.Instance.OpenAssetbundlesSettingsPanel();
                        })
                    .SetText("Pacote Básico de dados extras não encontrado. Não é possível continuar.")
                    .Show();
                return;
            }

            // Guest mode skips the credential and avatar checks.
            if(_guestMode.isOn)
            {
                LoginAsGuest();
                return;
            }

            if (_userField.text == "" || _passField.text == "")
            {
                OpenFeedbackPanel("Favor digitar usuário e senha.");
                AudioManager.Instance.PlayUISFX(SFX.UI_TABLET_INVALID);
                return;
            }

            if (!_playerSelection.AvatarSelected)
            {
                OpenFeedbackPanel("Selecione o Aventureiro ou a Aventureira!");
                AudioManager.Instance.PlayUISFX(SFX.UI_TABLET_INVALID);
                return;
            }

            // The user name is written only when remember is on. Turning it off leaves any saved
            // name in storage, but FillLoginPanel won't restore it because it reads the flag
            // first.
            if (_rememberUser.isOn)
            {
                PersistenceManager.Instance.SetString("UserLogin", _userField.text);
            }
            PersistenceManager.Instance.SetBool("RememberUserLogin", _rememberUser.isOn);

            AudioManager.Instance.PlayUISFX(SFX.UI_TABLET_CONFIRM);
            // Re-enabled only in the no local profile, wrong password and LOGIN_ERROR branches of
            // ReturnResponseLoginValidate.
            _sendButton.interactable = false;

            ConnectionManager.Instance.DoLogin(_userField.text, _passField.text, ReturnResponseLoginValidate);
            OpenLoadingPanel("Efetuando login.");
        }

        /// <summary>
        /// Guest login uses id -1, the name and role guest and no password, then goes to the intro
        /// scene after a 0.5 second fade.
        /// </summary>
        private void LoginAsGuest()
        {
            AudioManager.Instance.PlayUISFX(SFX.UI_LOGIN_ACCEPTED);

            _sendButton.interactable = false;

            UserProfile.Instance.SetLoginInfo("guest", "", new LoginInfo() { id = -1, name = "guest", role = "guest" });
            AnalyticsManager.Instance.SendGuestLogin();
            CameraFade.Instance.FadeIn(
                            () =>
                            {
                                SceneLoader.Instance.LoadScene(TeldaviaScene._Intro);
                            }, 0.5f);
        }

        /// <summary>
        /// Clears the credentials and the remember flag in either mode, then locks those fields
        /// only while in guest mode.
        /// </summary>
        public void SetGuestMode(bool isguest)
        {
            _userField.text = "";
            _passField.text = "";
            _rememberUser.isOn = false;

            _userField.interactable = !isguest;
            _passField.interactable = !isguest;
            _rememberUser.interactable = !isguest;
        }

        /// <summary>
        /// Reads the remember flag first; the saved user name is restored only when it is true.
        /// </summary>
        private void FillLoginPanel()
        {
            bool rememberUser = PersistenceManager.Instance.GetBool("RememberUserLogin");
            _rememberUser.isOn = rememberUser;
            if (rememberUser) _userField.text = PersistenceManager.Instance.GetString("UserLogin");
        }

        /// <summary>
        /// Unlocks the canvas group, fades its alpha to 1 over one second and then initializes the
        /// avatar menu.
        /// </summary>
        private void EnableLoginPanel()
        {        
            FillLoginPanel();
            _loginCanvasGroupPanel.interactable = true;
            _loginCanvasGroupPanel.DOFade(1, 1);
            _playerSelection.InitializeMenu();
        }

        /// <summary>
        /// A null reply is treated as no connection. The typed user's locally stored profile is
        /// loaded with its saved password hash, and the MD5 of the typed password must match that
        /// hash for an offline login.
        /// </summary>
        public void ReturnResponseLoginValidate(LoginInfo wsReturn)
        {
            FeedbackUI.Instance.Close();

            if(wsReturn == null)
            {
                string hash = null;
                // hash is filled by reference along with the returned profile.
                LoginInfo profile = PersistenceManager.Instance.LoadLocalUserProfile(_userField.text, ref hash);
                if(profile == null)
                {
                    OpenFeedbackPanel("Falha ao realizar login.");
                    _sendButton.interactable = true;
                    return;
                }
                else 
                {
                    // On a match the profile is marked offline, and the same concept map event as
                    // the online path completes the login.
                    if (PersistenceManager.Instance.GetMD5Hash(_passField.text) == hash)
                    {
                        profile.status.code = ConnectionResponse.CONNECTION_OFFLINE;
                        profile.status.message = "Offline";
                        OpenFeedbackPanel("Login offline");

                        UserProfile.Instance.OnConceptMapUpdatedByRemoteEvent += UserProfile_ConceptMapUpdatedByRemoteHandler;
                        UserProfile.Instance.SetLoginInfo(_userField.text, _passField.text, profile);
                        AnalyticsManager.Instance.SendOfflineLogin();
                        return;
                    }
                }
                //não foi possível o login
                OpenFeedbackPanel("Usuário ou senha inválidos.");
                _sendButton.interactable = true;
                return;
            }

            // Only OK and LOGIN_ERROR are acted on here.
            switch (wsReturn.status.code)
            {
                case ConnectionResponse.OK:
                    {
                        OpenLoadingPanel("Sincronizando dados.");
                        UserProfile.Instance.SetLoginInfo(_userField.text, _passField.text, wsReturn);

                        // The scene change waits until UserProfile raises its concept map update
                        // event.
                        UserProfile.Instance.OnConceptMapUpdatedByRemoteEvent += UserProfile_ConceptMapUpdatedByRemoteHandler;
                        
                        AnalyticsManager.Instance.SendLogin();
                    }
                    break;

                case ConnectionResponse.LOGIN_ERROR:
                    AnalyticsManager.Instance.SendLoginError(wsReturn.status.message);
                    OpenFeedbackPanel(wsReturn.status.message);
                    _sendButton.interactable = true;
                    break;
            }
        }

        /// <summary>
        /// Unsubscribes itself so the scene change runs once. A student with zero total stars goes
        /// to the intro; anyone else goes to the map, each after a 0.5 second fade.
        /// </summary>
        private void UserProfile_ConceptMapUpdatedByRemoteHandler()
        {
            AudioManager.Instance.PlayUISFX(SFX.UI_LOGIN_ACCEPTED);

            UserProfile.Instance.OnConceptMapUpdatedByRemoteEvent -= UserProfile_ConceptMapUpdatedByRemoteHandler;
            FeedbackUI.Instance.Close();

            if (UserProfile.Instance.GetTotalStars() == 0 && UserProfile.Instance.IsStudent == true)
            {
                CameraFade.Instance.FadeIn(
                    () =>
                    {
                        SceneLoader.Instance.LoadScene(TeldaviaScene._Intro);
                    }, 0.5f);
            }
            else
            {
                CameraFade.Instance.FadeIn(
                    () =>
                    {
                        SceneLoader.Instance.LoadMap();
                    }, 0.5f);
            }
        }

        /// <summary>
        /// Shows the text with only the first of the four SetButtons flags set.
        /// </summary>
        public void OpenFeedbackPanel(string text)
        {
            FeedbackUI.Instance.SetText(text)
                .SetButtons(true, false, false, false)
                .Show();
        }

        /// <summary>
        /// All four SetButtons flags are false; the panel is closed from code by
        /// ReturnResponseLoginValidate or the concept map handler.
        /// </summary>
        public void OpenLoadingPanel(string msg)
        {
            FeedbackUI.Instance.SetText(msg + "\n\nAguarde...")
                .SetButtons(false, false, false, false)
                .Show();
        }

        public void PlaySetFocusSFX()
        {
            AudioManager.Instance.PlayUISFX(SFX.UI_TABLET_TEXT_FOCUS);
        }

        public void PlayTypeSFX()
        {
            AudioManager.Instance.PlayUISFX(SFX.UI_TABLET_TEXT_TYPE);
        }
    }
}
