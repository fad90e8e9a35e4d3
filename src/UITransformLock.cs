/*
 * Pins this object to an anchor point of another RectTransform plus an offset, re-applied on every
 * Update in both edit and play mode, so hand-moving it in the editor snaps back. Refresh computes
 * the chosen point from Target's local position, size and pivot, then writes that value, plus
 * OffsetX and OffsetY, into this transform's local position. LockType None leaves the transform
 * untouched.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UITransformLock : MonoBehaviour
{
    public enum EnumLockType
    {
        None = 0,
        LockPosition,
    };

    public enum EnumLockPosition
    {
        TopLeft = 0,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    };

    public RectTransform Target;
    public EnumLockType LockType;
    public EnumLockPosition LockPosition = EnumLockPosition.Center;
    public float OffsetX;
    public float OffsetY;

    void ResetContentSizeFitter()
    {
    }

    public void Refresh()
    {
        if (Target != null)
        {
            switch (LockType)
            {
                case EnumLockType.None:
                    break;
                case EnumLockType.LockPosition:
                    {
                        ResetContentSizeFitter();

                        float newPositionX = 0f;
                        float newPositionY = 0f;

                        // Each case starts from Target.localPosition as if the pivot were
                        // centered, then moves half the width or height toward the named edge;
                        // e.g. TopRight on a 200x100 rect at (0,0) gives (100, 50).
                        switch (LockPosition)
                        {
                            case EnumLockPosition.TopLeft:
                                newPositionX = Target.localPosition.x - Target.rect.width * 0.5f;
                                newPositionY = Target.localPosition.y + Target.rect.height * 0.5f;
                                break;
                            case EnumLockPosition.Top:
                                newPositionX = Target.localPosition.x;
                                newPositionY = Target.localPosition.y + Target.rect.height * 0.5f;
                                break;
                            case EnumLockPosition.TopRight:
                                newPositionX = Target.localPosition.x + Target.rect.width * 0.5f;
                                newPositionY = Target.localPosition.y + Target.rect.height * 0.5f;
                                break;
                            case EnumLockPosition.Left:
                                newPositionX = Target.localPosition.x - Target.rect.width * 0.5f;
                                newPositionY = Target.localPosition.y;
                                break;
                            case EnumLockPosition.Center:
                                newPositionX = Target.localPosition.x;
                                newPositionY = Target.localPosition.y;
                                break;
                            case EnumLockPosition.Right:
                                newPositionX = Target.localPosition.x + Target.rect.width * 0.5f;
                                newPositionY = Target.localPosition.y;
                                break;
                            case EnumLockPosition.BottomLeft:
                                newPositionX = Target.localPosition.x - Target.rect.width * 0.5f;
                                newPositionY = Target.localPosition.y - Target.rect.height * 0.5f;
                                break;
                            case EnumLockPosition.Bottom:
                                newPositionX = Target.localPosition.x;
                                newPositionY = Target.localPosition.y - Target.rect.height * 0.5f;
                                break;
                            case EnumLockPosition.BottomRight:
                                newPositionX = Target.localPosition.x + Target.rect.width * 0.5f;
                                newPositionY = Target.localPosition.y - Target.rect.height * 0.5f;
                                break;
                        }

                        // Corrects for a pivot that is off-center: with pivot (0,0) the rect's
                        // center lies half a size above and right of localPosition, so the
                        // TopRight example becomes (100+100, 50+50) = (200, 100).
                        newPositionX = newPositionX - (Target.pivot.x - 0.5f) * Target.rect.width;
                        newPositionY = newPositionY - (Target.pivot.y - 0.5f) * Target.rect.height;

                        // Writes only when the current offset from the anchor differs, using exact
                        // float comparison, so a settled object is not reassigned every frame.
                        if ((transform.localPosition.x - newPositionX != OffsetX) || (transform.localPosition.y - newPositionY != OffsetY))
                        {
                            // The z coordinate is taken from Target rather than kept from this
                            // object.
                            transform.localPosition = new Vector3(newPositionX + OffsetX, newPositionY + OffsetY, Target.localPosition.z);
                        }
                    }
                    break;
            }
        }
    }

    void Update()
    {
        Refresh();
    }
}
