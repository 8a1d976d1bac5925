using System.Collections.Generic;
using UnityEngine;
using Zenject;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// Shows the look points around the device: a view for each business, comment and photo point
    /// and a model for each model point, placed where ILookService.GetUnityPoint puts them from the
    /// device location, raised by their altitude.
    /// </summary>
    public class TargetPresenter : MonoBehaviour
    {
        [SerializeField]
        private BusinessIconPresenter _businessIconPresenter;
        [SerializeField]
        private InteractiveIconPresenter _interactiveIconPresenter;

        private ILookService _lookService;
        private TargetBusinessUIView.Factory _businessViewFactory;
        private TargetCommentUIView.Factory _commentViewFactory;
        private TargetPhotoUIView.Factory _photoViewFactory;

        private List<TargetDataViewBinding> _targetBindings = new List<TargetDataViewBinding>();
        private Dictionary<ModelPoint, Transform> _models = new Dictionary<ModelPoint, Transform>();

        [Inject]
        private void Construct(ILookService lookService,
            TargetBusinessUIView.Factory businessViewFactory,
            TargetCommentUIView.Factory commentViewFactory,
            TargetPhotoUIView.Factory photoViewFactory)
        {
            _lookService = lookService;
            _businessViewFactory = businessViewFactory;
            _commentViewFactory = commentViewFactory;
            _photoViewFactory = photoViewFactory;
        }

        /// <summary>
        /// Business and model points are made at once and placed by UpdateLocation; comment and
        /// photo points are made and placed when the service has read them, a frame or more later.
        /// </summary>
        public void CreateTargets()
        {
            foreach (BusinessPoint point in _lookService.GetBusinessDatas())
            {
                TargetBusinessUIView view = _businessViewFactory.Create();
                view.SetData(point, _businessIconPresenter.GetIcon(point.BusinessType));
                AddTarget(point, view);
            }

            foreach (ModelPoint point in _lookService.GetModelDatas())
            {
                GameObject model = Instantiate(Resources.Load<GameObject>(point.ModelPath), transform);
                model.transform.rotation = Quaternion.Euler(point.EulerOffset);
                _models.Add(point, model.transform);
            }

            _lookService.OnCommentDataRead += HandleCommentDataRead;
            _lookService.OnPhotoDataRead += HandlePhotoDataRead;
            _lookService.GetCommentDatas();
            _lookService.GetPhotoDatas();
        }

        /// <summary>
        /// Places every point again from the device's current location.
        /// </summary>
        public void UpdateLocation()
        {
            foreach (TargetDataViewBinding binding in _targetBindings)
            {
                PlaceTarget(binding);
            }

            float distance;
            foreach (KeyValuePair<ModelPoint, Transform> model in _models)
            {
                model.Value.position = GetPosition(model.Key, out distance) + model.Key.PositionOffset;
            }
        }

        /// <summary>
        /// The list is null when the comment file holds no list.
        /// </summary>
        private void HandleCommentDataRead(object sender, CommentPointArg e)
        {
            if (e.CommentPoints == null)
            {
                return;
            }

            foreach (CommentPoint point in e.CommentPoints)
            {
                TargetCommentUIView view = _commentViewFactory.Create();
                view.SetData(point);
                PlaceTarget(AddTarget(point, view));
            }
        }

        private void HandlePhotoDataRead(object sender, PhotoPointArg e)
        {
            if (e.PhotoPoints == null)
            {
                return;
            }

            foreach (PhotoPoint point in e.PhotoPoints)
            {
                TargetPhotoUIView view = _photoViewFactory.Create();
                view.SetData(point, _interactiveIconPresenter.GetBackTexture(InteractiveType.ImageText));
                PlaceTarget(AddTarget(point, view));
            }
        }

        private TargetDataViewBinding AddTarget(TargetPoint point, TargetUIView view)
        {
            view.transform.SetParent(transform, false);
            TargetDataViewBinding binding = new TargetDataViewBinding()
            {
                PointData = point,
                PointView = view,
            };
            _targetBindings.Add(binding);
            return binding;
        }

        private void PlaceTarget(TargetDataViewBinding binding)
        {
            float distance;
            binding.PointView.transform.position = GetPosition(binding.PointData, out distance);
            binding.PointView.SetDistance(distance);
        }

        /// <summary>
        /// The device stands at the origin: the point lies on the ground plane where GetUnityPoint
        /// puts it, raised by its altitude.
        /// </summary>
        private Vector3 GetPosition(TargetPoint point, out float distance)
        {
            return _lookService.GetUnityPoint(point.Longitude, point.Latitude, out distance) + Vector3.up * point.Altitude;
        }
    }
}
