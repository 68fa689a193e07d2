/*
 * Animates UI items flying across a canvas with DOTween. FlyData holds a scale, a position and a
 * scatter radius for each end of a flight. Both Apply overloads use GetPixelsToUnits to turn speed
 * and radii from pixels into world units, pick jittered start and end points, and chain a pop-in,
 * a straight or curved move and a Destroy into one sequence. One overload creates count new Image
 * objects from a sprite and staggers their starts, while the other moves a single GameObject it is
 * given. Every sequence is tagged with the shared _idFlyObjects key, so KillSequences can stop
 * them all at once.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    namespace Utility
    {
        /// <summary>
        /// Describes one end of a flight: Scale is the uniform local scale at that end, Position is
        /// the world point, and Radius is how far points may scatter around it.
        /// </summary>
        public struct FlyData
        {
            internal float Scale;
            internal Vector3 Position;
            internal float Radius;

            public FlyData(float scale, Vector3 position, float radius)
            {
                this.Scale = scale;
                this.Position = position;
                this.Radius = radius;
            }

            /// <summary>
            /// Divides the radius by the pixels-to-units factor to turn a pixel radius into world
            /// units; Scale and Position stay unchanged. FlyData is a struct passed by value, so
            /// Apply changes its own copies and the caller's values are unaffected.
            /// </summary>
            public void SetScale(float scale)
            {
                this.Radius = this.Radius / scale;
            }
        }

        public class FlyUtility
        {
            /// <summary>
            /// Creates count sprite images that pop in around start, fly to end and are then
            /// destroyed. firstEnterCallback runs once, and curve chooses a Catmull-Rom path
            /// through a jittered midpoint instead of a straight move.
            /// </summary>
            public static void Apply(Canvas canvas, Sprite sprite, float speed, int count, FlyData start, FlyData end,
                System.Action firstEnterCallback = null, bool curve = true)
            {
                float pixelsToUnits = GetPixelsToUnits(canvas);
                // speed arrives in pixels per second, and dividing it by pixels per unit gives
                // world units per second to match the world-space positions.
                speed /= pixelsToUnits;
                start.SetScale(pixelsToUnits);
                end.SetScale(pixelsToUnits);

                // Every item shares one flight time, the distance between the two centres divided
                // by speed and floored at MIN_FLY_TIME. For example, 2 units at 10 units/s would
                // take 0.2 s, so 0.3 s is used.
                float tween_time = Mathf.Max(MIN_FLY_TIME, Vector3.Distance(start.Position, end.Position)/ speed);
                // Sets the total spread of start delays at 0.1 s per item, capped at
                // WAIT_FULL_MAX_TIME; 5 items give 0.5 s, and 20 items give 1.2 s instead of 2.0
                // s.
                float show_time = Mathf.Min(WAIT_TIME * count, WAIT_FULL_MAX_TIME);

                for (int i = 0; i < count; i++)
                {
                    // onUnitSphere times Radius gives a point on a sphere around the centre.
                    // Zeroing z puts the point on the z = 0 plane, so its x and y offset is at
                    // most Radius.
                    Vector3 startPos = start.Position + UnityEngine.Random.onUnitSphere * start.Radius;
                    startPos.z = 0;
                    Vector3 endPos = end.Position + UnityEngine.Random.onUnitSphere * end.Radius;
                    endPos.z = 0;
                    // The curve's midpoint sits halfway along the flight and is pushed randomly by
                    // up to 20% of the flight's length, at most 1 unit on a 5-unit flight, so each
                    // item bends differently.
                    Vector3 middlePos = (endPos + startPos) * 0.5f + UnityEngine.Random.insideUnitSphere * ((endPos - startPos).magnitude * 0.2f);
                    Vector3[] pathPos = { middlePos, endPos };
                    var fly = new GameObject("Fly");
                    var image = fly.AddComponent<Image>();
                    image.sprite = sprite;
                    fly.transform.localScale = new Vector3(start.Scale, start.Scale, start.Scale);
                    fly.transform.position = start.Position;
                    // worldPositionStays is true, so the world position just set survives being
                    // reparented under the canvas.
                    fly.transform.SetParent(canvas.transform, true);
                    var enter = new Color(1, 1, 1, 0f);
                    var exit = new Color(1, 1, 1, 1f);

                    var scaleStart = new Vector3(start.Scale, start.Scale, start.Scale);
                    var scaleEnd = new Vector3(end.Scale, end.Scale, end.Scale);

                    // Each item starts invisible, with zero scale and alpha 0, so nothing shows
                    // until its delay ends.
                    fly.transform.localScale = Vector3.zero;
                    image.color = enter;

                    // Spreads start times evenly across show_time: with 5 items and 0.5 s, item i
                    // waits 0.1 s times i, so item 0 starts at once.
                    float offsetTimeByIndex = show_time / count * i;
                    // Stage one begins after the delay: over SHOW_TIME the item fades to full
                    // alpha, overshoots up to scaleStart and slides from the centre to its
                    // jittered start point.
                    var sequence =
                        DOTween.Sequence().PrependInterval(offsetTimeByIndex).Append(image.DOColor(exit, SHOW_TIME))
                        .Join(fly.transform.DOScale(scaleStart, SHOW_TIME).SetEase(Ease.OutBack))
                        .Join(fly.transform.DOMove(startPos, SHOW_TIME).SetEase(Ease.InOutQuint));
                    Tween moveTween = null;
                    if (curve)
                    {
                        moveTween = fly.transform.DOPath(pathPos, tween_time, PathType.CatmullRom, PathMode.TopDown2D,
                            10, Color.cyan).SetEase(Ease.InOutQuart);
                    }
                    else
                    {
                        moveTween = fly.transform.DOMove(endPos, tween_time).SetEase(Ease.InOutQuart);
                    }
                    // Stage two runs the move and the scaling to scaleEnd together over tween_time
                    // and then destroys the object; the target key lets KillSequences find this
                    // sequence.
                    sequence.Append(moveTween).Join(fly.transform.DOScale(scaleEnd, tween_time).SetEase(Ease.InBack))
                        .AppendCallback(() =>
                        {
                            GameObject.Destroy(fly);
                        }).SetTarget(_idFlyObjects);
                }

                if (firstEnterCallback != null)
                {
                    // Fires after SHOW_TIME plus tween_time, the moment item 0 lands because it
                    // has no delay; later items may still be in flight.
                    DOTween.Sequence().AppendInterval(SHOW_TIME + tween_time).AppendCallback(() =>
                    {
                        firstEnterCallback();
                    }).SetTarget(_idFlyObjects);
                }
            }

            /// <summary>
            /// Flies one existing GameObject without colour fades or stagger and destroys it at the
            /// end. The callback runs from a separate timer sequence.
            /// </summary>
            public static void Apply(Canvas canvas, GameObject obj, float speed, FlyData start, FlyData end,
                System.Action callback = null, bool curve = true)
            {
                float pixelsToUnits = GetPixelsToUnits(canvas);
                speed /= pixelsToUnits;
                start.SetScale(pixelsToUnits);
                end.SetScale(pixelsToUnits);

                float tween_time = Mathf.Max(MIN_FLY_TIME, Vector3.Distance(start.Position, end.Position) / speed);
                // With no count to scale by, the delay is a single WAIT_TIME of 0.1 s.
                float show_time = Mathf.Min(WAIT_TIME, WAIT_FULL_MAX_TIME);

                Vector3 startPos = start.Position + UnityEngine.Random.onUnitSphere * start.Radius;
                startPos.z = 0;
                Vector3 endPos = end.Position + UnityEngine.Random.onUnitSphere * end.Radius;
                endPos.z = 0;
                Vector3 middlePos = (endPos + startPos) * 0.5f + UnityEngine.Random.insideUnitSphere * ((endPos - startPos).magnitude * 0.2f);
                Vector3[] pathPos = { middlePos, endPos };
                var fly = obj;
                fly.transform.localScale = new Vector3(start.Scale, start.Scale, start.Scale);
                fly.transform.position = start.Position;
                fly.transform.SetParent(canvas.transform, true);

                var scaleStart = new Vector3(start.Scale, start.Scale, start.Scale);
                var scaleEnd = new Vector3(end.Scale, end.Scale, end.Scale);

                // Resets the scale to zero so the object grows in from nothing, whatever scale it
                // had before.
                fly.transform.localScale = Vector3.zero;

                float offsetTimeByIndex = show_time;
                var sequence =
                    DOTween.Sequence().PrependInterval(offsetTimeByIndex)
                    .Join(fly.transform.DOScale(scaleStart, SHOW_TIME))
                    .Join(fly.transform.DOMove(startPos, SHOW_TIME).SetEase(Ease.Linear));
                Tween moveTween = null;
                if (curve)
                {
                    moveTween = fly.transform.DOPath(pathPos, tween_time, PathType.CatmullRom, PathMode.TopDown2D,
                        10, Color.cyan).SetEase(Ease.Linear);
                }
                else
                {
                    moveTween = fly.transform.DOMove(endPos, tween_time);
                }
                sequence.Append(moveTween).Join(fly.transform.DOScale(scaleEnd, tween_time))
                    .AppendCallback(() =>
                    {
                        GameObject.Destroy(fly);
                    }).SetTarget(_idFlyObjects);

                // The timer runs for 0.1 + 0.5 + tween_time seconds, so a 0.3 s flight calls back
                // at 0.9 s; with a null callback it just ends.
                DOTween.Sequence().AppendInterval(offsetTimeByIndex + SHOW_TIME + tween_time).AppendCallback(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }).SetTarget(_idFlyObjects);
            }

            /// <summary>
            /// Kills every tween tagged with _idFlyObjects, including the moves, Destroy callbacks
            /// and completion timers queued by both Apply overloads.
            /// </summary>
            public static void KillSequences()
            {
                DOTween.Kill(_idFlyObjects);
            }

            /// <summary>
            /// A shared tag object whose identity alone serves as the key for SetTarget and
            /// DOTween.Kill.
            /// </summary>
            private static object _idFlyObjects = new object();

            /// <summary>
            /// Gives screen pixels per world unit on the reference layout. An orthographic camera
            /// shows twice orthographicSize units vertically, so a 1920-pixel reference height with
            /// size 5 gives 1920 / 5 / 2 = 192. The canvas needs a CanvasScaler, and a main camera
            /// must exist.
            /// </summary>
            public static float GetPixelsToUnits(Canvas canvas)
            {
                var scaler = canvas.GetComponent<CanvasScaler>();
                return scaler.referenceResolution.y / Camera.main.orthographicSize / 2;
            }

            /// <summary>
            /// Limits how many particles represent an amount: counts under 4 are kept as they are,
            /// counts up to 100 get 4, up to 1000 get 7, up to 10000 get 11, and anything larger
            /// gets 20. For example, 3 gives 3, 250 gives 7 and 50000 gives 20.
            /// </summary>
            public static int GetNumParticles(int count)
            {
                if (count < MIN_CURRENCY_COUNT) return count;
                if (count <= 100) return MIN_CURRENCY_COUNT;
                if (count <= 1000) return MID_CURRENCY_COUNT;
                if (count <= 10000) return MAX_CURRENCY_COUNT;
                return GIGA_CURRENCY_COUNT;
            }

            /// <summary>
            /// Timings in seconds for the per-item stagger, the stagger cap, the pop-in length and
            /// the shortest flight.
            /// </summary>
            public const float WAIT_TIME = 0.1f;
            public const float WAIT_FULL_MAX_TIME = 1.2f;
            public const float SHOW_TIME = 0.5f;
            public const float MIN_FLY_TIME = 0.3f;

            public const int MIN_CURRENCY_COUNT = 4;
            public const int MID_CURRENCY_COUNT = 7;
            public const int MAX_CURRENCY_COUNT = 11;
            public const int GIGA_CURRENCY_COUNT = 20;
        }
    }
}
