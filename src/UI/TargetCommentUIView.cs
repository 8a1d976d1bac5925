using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RENNOTIA.Town.Services;

namespace RENNOTIA.Town.UI
{
    /// <summary>
    /// A comment left at a place: its name, the comment and the distance.
    /// </summary>
    public class TargetCommentUIView : TargetUIView
    {
        [SerializeField]
        private Text _commentText;

        public void SetData(CommentPoint point)
        {
            SetName(point.Name);
            _commentText.text = point.CommentDetail;
        }

        public class Factory : Factory<TargetCommentUIView>
        {
        }
    }
}
