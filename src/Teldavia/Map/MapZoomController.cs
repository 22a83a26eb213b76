using DG.Tweening;
using UnityEngine;
using Teldavia.Challenge.UI;
using TMPro;

namespace Teldavia.Map
{
    public class MapZoomController : Singleton<MapZoomController>
    {
        #region SERIALIZED FIELDS
        [SerializeField]
        Camera _camera;
        
        [SerializeField]
        float _zoomAnimTime;

        [SerializeField]
        TextMeshProUGUI _zoomLabel;
        #endregion

        #region  PRIVATE FIELDS
        //This controller doenst have an actuall Zoom but instead zoom in or zoom out. This is the controllong variable
        float _zoomAvg;
        #endregion

        #region ZOOM FIELDS
        [Range(0.3f, 1)]
        [SerializeField]
        float _zoomInFactor = 0.5f;

        [SerializeField]
        float _zoomInOrthoSize;//Small value to zoom in
        [SerializeField]
        float _zoomOutOrthoSize; // Bigger value to zoom out of map (basically original map size)
        #endregion

        #region MAP SINGLETON METHODS
        private void Start() {
            _zoomOutOrthoSize = (1.6 < _camera.aspect) ? 1024f * 2f / (2 * _camera.aspect) : 639f; //Max value from zoom out (OldOrthogonal size)
            _zoomInOrthoSize = _zoomOutOrthoSize * _zoomInFactor;
            _zoomAvg = (_zoomInOrthoSize + _zoomOutOrthoSize)/2;
            _camera.orthographicSize = _zoomOutOrthoSize;
            _lastZoomInCameraPosition = _camera.transform.position;
            _zoomLabel.text = "+";
        }
        #endregion

        #region ZOOM METHODS
        public void ZoomToogle()
        {
            //If is tablet open dont be able to zoom
            if(Tablet.instance.IsOpen) return;

            // Need to controll the zoom toogle
            // We are using an average value to define the base zoom value
            // If the size is > average it means we are zoomed out (original size for current aspect)
            // if its <= average we are zoomed in (smaller size)
            if(_camera.orthographicSize > _zoomAvg)
            {
                ZoomIn();
            } 
            else
            {
                ZoomOut();
            }
        }

        //Map camera needs to move toguether with the zoomin!
        Vector3 _lastZoomInCameraPosition;
        public void ZoomIn()
        {
            _camera.transform.DOMove(_lastZoomInCameraPosition, _zoomAnimTime, false);
            _camera.DOOrthoSize(_zoomInOrthoSize, _zoomAnimTime).OnUpdate(() =>
            {
                _camera.transform.position = MapController.instance.ClampToCanvasBound(_camera.transform.position);
            }).OnComplete(() =>
            {
                _zoomLabel.text = "-";
            });
        }

        public void ZoomInWithoutClamp()
        {
            _camera.DOOrthoSize(_zoomInOrthoSize, _zoomAnimTime);
            _zoomLabel.text = "-";
        }

        public void ZoomOut()
        {
            _lastZoomInCameraPosition = _camera.transform.position;
            _camera.DOOrthoSize(_zoomOutOrthoSize, _zoomAnimTime).OnUpdate(() =>
            {
               _camera.transform.position = MapController.instance.ClampToCanvasBound(_camera.transform.position);
            }).OnComplete(() =>
            {
                _zoomLabel.text = "+";
            });
        }
        #endregion
    }
}
