/*
 * Contracts for 2D shapes placed by a center and a forward vector, and for objects exposing a
 * shape, layer, group and intersection callback.
 */
using UnityEngine;


namespace Game.Shape
{
    public interface IShape2D
    {
        Vector2 center { get; set; }
        void SetParam(Vector2 center, Vector2 forward);

    }

    public interface IShape2DObj
    {
        IShape2D GetShape();
        void OnIntersect(IShape2DObj obj);
        byte Layer { get; }
        int Group { get; }
    }


}
