/*
 * Turns raw Unity touches into click, pan, pinch-zoom and tower-drag events, tracking at most two
 * fingers in handledTouches across frames. Each Update first clears every tracked touch's current
 * sample and drops touches unseen for over 10 frames, then adopts new fingers, then refills the
 * samples of ongoing fingers by fingerId, and only then dispatches events per touch and finally
 * checks for a pinch; this order leaves a vanished finger with a null sample rather than a stale
 * one. A lone tracked finger can pan, drag or click, while two moving fingers zoom and lose the
 * ability to click or pan.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace GarvaNo
{
    public class TouchManager : MonoBehaviour
    {
        private static TouchManager instance = null;

        /// <summary>
        /// Null until Awake has run on the one allowed instance.
        /// </summary>
        public static TouchManager Instance
        {
            get
            {
                return instance;
            }
        }

        public void Awake()
        {
            if (instance != null)
            {
                // A second TouchManager throws instead of replacing the first.
                throw new UnityException("Expected just one instance of TouchManager");
            }

            instance = this;
        }

        /// <summary>
        /// Movement threshold in pixels at the reference width, scaled by Screen.width /
        /// ResCache.referenceWidth before comparing.
        /// </summary>
        float THRESHOLD_FOR_MOVE = 4f;
        /// <summary>
        /// Frames a tracked finger may go unmatched before removal: last seen at frame 100, it is
        /// dropped at frame 111 when the gap 11 exceeds 10.
        /// </summary>
        int MAX_FRAME_FOR_DISCARD_TOUCH = 10;

        // Positioned in the world (if not mesh collider) with slight higher height then a dead tower
        float MAX_DISTANCE_TO_CONSIDER_SELECTED_TOWER_DRAG = 7f;

        /// <summary>
        /// Ordered by arrival; HandleZoom treats entries 0 and 1 as the two pinch fingers.
        /// </summary>
        List<HandledTouch> handledTouches = new List<HandledTouch>();

        public event OnClick OnClick;
        public event OnMove OnMove;
        public event OnZoom OnZoom;
        public event OnDragStart OnDragStart;
        public event OnDragMove OnDragMove;
        public event OnDragEnd OnDragEnd;

        void Update()
        {
            // Not handling touches for the first screen.
            if (UI.Instance.FlowState == FlowStateEnum.Start || UI.Instance.FlowState == FlowStateEnum.Loading)
            {
                return;
            }

            // With no touches the expiry pass is skipped too, so leftover entries wait until the
            // next touch and are then dropped by the frame gap.
            if (Input.touchCount == 0)
            {
                return;
            }

            DiscardExpiredHandledTouches();

            HandleNewTouches();

            AssociateTouchesWithHandledTouches();

            // The index only advances when the current entry is kept, since removing it shifts the
            // next entry into the same slot.
            for (int i = 0; i < handledTouches.Count();)
            {
                HandledTouch handledTouch = handledTouches[i];
                bool removeCurrentHt = false;

                if (handledTouch.currentTouch != null)
                {
                    var ct = handledTouch.currentTouch.Value;
                    if (ct.phase == TouchPhase.Moved)
                    {
                        // Distance is measured from where the finger began, not from the last
                        // frame, and moved latches true and is never cleared.
                        if ((ct.position - handledTouch.startPosition).magnitude > THRESHOLD_FOR_MOVE * (Screen.width / ResCache.referenceWidth)
                            && !handledTouch.moved)
                        {
                            handledTouch.moved = true;
                        }

                        // Panning or dragging needs exactly one tracked finger that never took
                        // part in a zoom, so lifting one finger after a pinch does not start a
                        // pan.
                        if (handledTouch.moved
                            && !handledTouch.wasPartOfZoom
                            && handledTouches.Count() == 1)
                        {
                            // A drag starts only if the touch began near the selected tower. The
                            // start event fires on the first moved frame only.
                            if (handledTouch.mightBeDrag)
                            {
                                if (OnDragStart != null && !handledTouch.isDrag)
                                {
                                    OnDragStart();
                                }
                                handledTouch.isDrag = true;
                                if (OnDragMove != null)
                                {
                                    // Drag listeners get the absolute screen position, while
                                    // OnMove below gets only this frame's deltaPosition.
                                    OnDragMove(ct.position);
                                }
                            }
                            else if (OnMove != null)
                            {
                                OnMove(ct.deltaPosition);
                            }
                        }
                    }
                    else if (ct.phase == TouchPhase.Stationary)
                    {
                    }
                    else if(ct.phase == TouchPhase.Ended)
                    {
                        if (handledTouch.isDrag)
                        {
                            if (OnDragEnd != null)
                            {
                                OnDragEnd();
                            }
                        }
                        else if (!handledTouch.moved
                            && !handledTouch.wasPartOfZoom
                            && handledTouches.Count() == 1)
                        {
                            // A click fires only for a lone finger that stayed within the
                            // threshold, never zoomed and did not lift over a UI element.
                            if (OnClick != null && !UI.IsPointerOverUIObject(ct.position))
                            {
                                OnClick(ct.position);
                            }
                        }

                        // Every ended finger is removed whether or not it produced an event.
                        removeCurrentHt = true;
                    }
                    else if (ct.phase == TouchPhase.Canceled)
                    {
                        // A cancelled touch closes an open drag but never counts as a click.
                        if (handledTouch.isDrag && OnDragEnd != null) OnDragEnd();
                        removeCurrentHt = true;
                    }
                }

                if (removeCurrentHt)
                {
                    handledTouches.Remove(handledTouch);
                }
                else
                {
                    i++;
                }
            }

            HandleZoom();
        }

        void DiscardExpiredHandledTouches()
        {
            for (int i = 0; i < handledTouches.Count();)
            {
                HandledTouch handledTouch = handledTouches[i];
                handledTouch.currentTouch = null;

                if (Time.frameCount - handledTouch.lastFrameCount > MAX_FRAME_FOR_DISCARD_TOUCH)
                {
                    handledTouches.Remove(handledTouch);
                }
                else
                {
                    i++;
                }
            }
        }

        void HandleNewTouches()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touchI = Input.GetTouch(i);

                // Only fingers that begin off the UI while fewer than two are tracked are adopted;
                // a rejected finger stays ignored for its whole life, because later phases are
                // matched only against tracked entries.
                if (touchI.phase == TouchPhase.Began && !UI.IsPointerOverUIObject(touchI.position) && handledTouches.Count < 2)
                {
                    bool mightBeDrag = false;

                    // START DRAGGING TOWER
                    if (UI.SelectedTowerBase != null 
                        && UI.Instance.FlowState == FlowStateEnum.InRealmDefMode)
                    {
                        // make the groundPosOfTouch not to be relative to the height of the tower
                        var towerGroundPosition = UI.SelectedTowerBase.transform.position;
                        // Zeroing y compares the tower's footprint with the touch point on the
                        // ground plane, independent of tower height.
                        towerGroundPosition.y = 0;

                        var touchInGroundPosition = CameraControl.GetScreenToGroundPosition(touchI.position);

                        // On a null ground position the touch stays a non-drag touch.
                        if (touchInGroundPosition != null)
                        {
                            var distance = Vector3.Distance(towerGroundPosition, touchInGroundPosition.Value);
                            // Distance in world units on the ground; within 7 of the selected
                            // tower the touch may become a drag once it moves.
                            if (distance <= MAX_DISTANCE_TO_CONSIDER_SELECTED_TOWER_DRAG)
                            {
                                mightBeDrag = true;
                            }
                        }
                    }

                    handledTouches.Add(new HandledTouch
                    {
                        fingerId = touchI.fingerId,
                        startPosition = touchI.position,
                        moved = false,

                        deltaPosition = touchI.deltaPosition,
                        currentTouch = touchI,
                        lastFrameCount = Time.frameCount,

                        mightBeDrag = mightBeDrag
                    });
                }
                else
                {
                    // ignore touches which did not begin
                }
            }
        }

        void AssociateTouchesWithHandledTouches()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touchI = Input.GetTouch(i);

                // Began touches already got their sample in HandleNewTouches, so only later phases
                // are matched here.
                if (touchI.phase != TouchPhase.Began)
                {
                    for (int j = 0; j < handledTouches.Count(); j++)
                    {
                        HandledTouch handledTouch = handledTouches[j];
                        if (handledTouch.fingerId == touchI.fingerId)
                        {
                            // Refilling the sample and frame stamp keeps the entry alive past the
                            // expiry check.
                            handledTouch.currentTouch = touchI;
                            handledTouch.lastFrameCount = Time.frameCount;
                            break;
                        }
                    }
                }
            }
        }

        void HandleZoom()
        {
            if (handledTouches.Count() == 2)
            {
                // A pinch needs at least one finger past the move threshold and both fingers
                // reported this frame, neither of them dragging.
                if (handledTouches.Any(x => x.moved))
                {
                    Touch touch1;
                    Touch touch2;
                    if (handledTouches[0].currentTouch != null
                        && handledTouches[1].currentTouch != null
                        && !handledTouches[0].isDrag
                        && !handledTouches[1].isDrag)
                    {
                        touch1 = handledTouches[0].currentTouch.Value;
                        touch2 = handledTouches[1].currentTouch.Value;

                        // Marking both stops them from later panning or clicking.
                        handledTouches[0].wasPartOfZoom = true;
                        handledTouches[1].wasPartOfZoom = true;

                        Vector2 touch1Previous = touch1.position - touch1.deltaPosition;
                        Vector2 touch2Previous = touch2.position - touch2.deltaPosition;

                        float previousDistance = (touch1Previous - touch2Previous).magnitude;
                        float currentDistance = (touch1.position - touch2.position).magnitude;

                        // Positive when fingers move together: a previous spacing of 300 and a
                        // current one of 280 give 20, while spreading to 320 gives -20.
                        float pixelDeltaDistance = previousDistance - currentDistance;

                        // Midpoint of the two fingers in screen pixels, passed along with the
                        // distance change.
                        Vector2 middleTouchPosition = (touch1.position + touch2.position) / 2;

                        if (OnZoom != null)
                        {
                            OnZoom(pixelDeltaDistance, middleTouchPosition);
                        }
                    }
                }
            }
        }

        public int HandledTouchesCount { get { return handledTouches.Count(); } }

        class HandledTouch
        {
            public int fingerId;

            public Vector2 startPosition;
            public bool moved;
            public bool wasPartOfZoom;

            // For debug only purposes
            public Vector2 deltaPosition;
            /// <summary>
            /// Null after the expiry pass until this frame's touch for the same finger is matched.
            /// </summary>
            public Touch? currentTouch;
            public int lastFrameCount;

            /// <summary>
            /// Set when the touch began close to the selected tower; isDrag becomes true only once
            /// such a touch actually moves as a lone finger.
            /// </summary>
            public bool mightBeDrag;
            public bool isDrag;
        };
    }
}
