using Teldavia.Challenge.UI;
using Teldavia.Persistence;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Teldavia.Map
{
    public class MapController : TeldaviaBehaviour, IDragHandler, IBeginDragHandler
    {
        #region Static
        public static MapController instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = FindObjectOfType<MapController>();
                }
                return _instance;
            }
        }
        static MapController _instance;
        #endregion

        #region SERIALIZED FIELDS
        [SerializeField]
        Transform _cameraTransform;
        [SerializeField]
        Camera _camera;
        [SerializeField]
        BoxCollider2D _myBoxCollider; //limits the camera drag area
        
        [Header("Map References")]
        [SerializeField]
        GameObject _g4Root;
        [SerializeField]
        GameObject _g5Root;
        [SerializeField]
        MapBtn _mapBtnPrefab;
        [SerializeField]
        Transform[] _g4BtnsPosRef;
        [SerializeField]
        Transform[] _g5BtnsPosRef;
        Transform[] _currentBtnPosRef;

        [Space(5)]
        [SerializeField]
        Transform _g4TutorialPosRef;
        [SerializeField]
        Transform _g5TutorialPosRef;
        Transform _currentTutorialPosRef;

        #endregion

        #region PRIVATE FIELDS
        Vector3 _cameraOffset;
        #endregion

        #region Map Camera Movement & Touch
        Vector2 _dragStartPosition;
        Vector3 _cameraStartPosition;
        #endregion

        #region MAP SINGLETON METHODS
        private void Start()
        {
            _g4Root.SetActive(true);//always start the game at G4 Map
            _currentBtnPosRef = _g4BtnsPosRef;
            _currentTutorialPosRef = _g4TutorialPosRef;

            StartCoroutine(ConfigureMap());
            Invoke(1, SetInitialPosition);
        }

        void SetInitialPosition()
        {
            //Last tec available
            MapZoomController.Instance.ZoomInWithoutClamp();
            int indexTec;
            //Converting string to int to decrement. (episodeID == TECID)
            if (!int.TryParse(UserProfile.Instance.GetFirstAvailableEpisode(), out indexTec))
            {
                indexTec = 0; //Go to base (first TEC)
            }
            else
            {
                indexTec--; //indes = episode - 1
            }

            Vector3 goingTo = _currentBtnPosRef[indexTec].transform.position;
            goingTo.z = _camera.transform.position.z;
            _camera.transform.DOMove(goingTo, 1).OnUpdate(() =>
             {
                 _camera.transform.position = ClampToCanvasBound(_camera.transform.position);
             });
        }

        private System.Collections.IEnumerator ConfigureMap()
        {
            WaitForSeconds wfs = new WaitForSeconds(.2f);
            yield return wfs;
            _currentTutorialPosRef.GetChild(0).GetComponent<MapBtn>().SetTutorial();
            for (int i = 0; i < 32; i++)
            {
                var button = Instantiate(_mapBtnPrefab, _currentBtnPosRef[i]);
                button.SetLevel(i + 1);
            }
        }

        #endregion

        #region DRAG METHODS
        public void OnBeginDrag(PointerEventData eventData)
        {
            //If is tablet open dont be able to drag
            if(Tablet.instance.IsOpen) return;

            _dragStartPosition = eventData.position;
            _cameraStartPosition = _cameraTransform.position;
        }

        public void OnDrag(PointerEventData eventData)
        {
            //If is tablet open dont be able to drag
            if(Tablet.instance.IsOpen) return;

            Vector2 dragPositionOffset = _dragStartPosition - eventData.position; //Mouse drag position - camera drag position

            var goToPos = _cameraStartPosition + new Vector3(dragPositionOffset.x, dragPositionOffset.y);
            goToPos = ClampToCanvasBound(goToPos);

            _cameraTransform.position = goToPos;
        }

        public Vector3 ClampToCanvasBound(Vector3 pos)
        {
            var clampedPos = new Vector3();

            var camHeight = _camera.orthographicSize * 2;
            var camWidth = _camera.aspect * camHeight;

            var boundLimitWidth = _myBoxCollider.bounds.size.x;
            var boundLimitHeight = _myBoxCollider.bounds.size.y;

            var maxXBound = (boundLimitWidth - camWidth) / 2; //right bound..
            var minXBound = -maxXBound;

            var maxYBound = (boundLimitHeight - camHeight) / 2; //y bound..
            var minYBound = -maxYBound;

            clampedPos.x = Mathf.Clamp(pos.x, minXBound, maxXBound); //limit the x position according to the camera width and btn bound
            clampedPos.y = Mathf.Clamp(pos.y, minYBound, maxYBound);//limit the y position according to the camera height and the bottom bound
            clampedPos.z = pos.z;

            return clampedPos;
        }
        #endregion
        
        public void OpenTablet(int tecID)
        {
            if(Tablet.instance.IsOpen) //If player for some reason misclicked a button and opened another tablet
            {
                return;
            }

            Tablet.instance.OpenOnMap();
            Tablet.instance.SetTECOnMap(tecID);
        }

        public void OpenTablet(TeldaviaScene level, int[] stars, string title)
        {
            if(Tablet.instance.IsOpen)//If player for some reason misclicked a button and opened another tablet
            {
                return;
            }

            Tablet.instance.OpenOnMap();
            Tablet.instance.SetRadar(level, stars, title);
        }

        public void CloseTablet()
        {
            Tablet.instance.CloseOnMap();
        }
    }
}
