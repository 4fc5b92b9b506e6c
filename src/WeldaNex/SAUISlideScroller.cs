/*
 * Pages a target horizontally. While dragged, it follows the pointer within the page range and
 * tracks the nearest page; when released, it eases toward that page's x, which is -_pageWidth
 * times the page index.
 */
using UnityEngine;

namespace WeldaNex {	
	public class SAUISlideScroller : SACustomBehaviour {
		public delegate void touched();

		public Transform _scrollTarget;
		public Transform _bgTransForm;
		public int _nowPage =0;
		public int _maxPage = 0;
		private bool _isDrag = false;
		public bool _isClick = false;
		public float _pageWidth = 640;

		public touched touchedCallBack;

		Vector3 _startPos = Vector3.zero;
		Vector3 _targetPos = Vector3.zero;

		void Update() {
			if (!_isDrag) {
				Vector3 targetPos = _scrollTarget.localPosition;
				// Each frame moves 0.99 × deltaTime × 10 of the remaining gap, about 16 percent at
				// 60 frames per second; with _nowPage 2 and width 640, the target x is -1280.
				targetPos.x += (-_pageWidth * _nowPage - targetPos.x) * 0.99f * Time.deltaTime * 10f;
				_scrollTarget.localPosition = targetPos;
			} else {
				
			}
		}
		void OnPress(bool isDown) {
			
			//ドラッグ開始
			if (isDown) {
				_startPos = Input.mousePosition;
				if (_scrollTarget != null) {
					_targetPos = _scrollTarget.localPosition;
				}
			} else {
				//ドラッグ終了
				_nowPage = (int)((_scrollTarget.localPosition.x - (_pageWidth / 2f)) / _pageWidth) * -1;
			}
			_isDrag = isDown;
		}
		void OnClick() {
			if (touchedCallBack != null) {
				touchedCallBack();
			}
		}
		void OnDrag() {
			var deltaPos =  _startPos- Input.mousePosition;
			if (_scrollTarget != null) {
				Vector3 targetPos = _scrollTarget.localPosition;
				// The offset is taken from the position captured on press and clamped so the first
				// page sits at 0 and the last at -_pageWidth × (_maxPage - 1).
				targetPos.x = Mathf.Clamp(_targetPos.x-deltaPos.x, -_pageWidth * (_maxPage -1), 0);
				_scrollTarget.localPosition = targetPos;
				// Picks the nearest page. With width 640, x -900 gives -1220/640 truncated to -1,
				// which is page 1; x -1000 gives -2.06 truncated to -2, which is page 2.
				_nowPage = (int)((_scrollTarget.localPosition.x - (_pageWidth/2f)) / _pageWidth)*-1;
			}
		}
	}
}
