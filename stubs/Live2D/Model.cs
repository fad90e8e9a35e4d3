// Stand-in for the Live2D Cubism 2 SDK for Unity (namespace live2d): the model (ALive2DModel, Live2DModelUnity),
// UtSystem's clock and the Live2D constants. No .moc reader is here: a loaded model keeps its parameters and part
// opacities (set by motions, physics, pose and the game) but has no drawables and a default canvas size, and
// draw() renders nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace live2d
{
    public class Live2D
    {
        public const int L2D_RENDER_DRAW_MESH_NOW = 0;
        public const int L2D_RENDER_DRAW_MESH = 1;
        private static bool initialized;

        public static void init()
        {
            initialized = true;
        }

        public static void dispose()
        {
            initialized = false;
        }

        public static bool isInitialized()
        {
            return initialized;
        }
    }

    public class UtSystem
    {
        private static long userTimeMSec = -1;

        /// <summary>The clock motions and physics read: the engine's game time in milliseconds, unless set.</summary>
        public static long getUserTimeMSec()
        {
            return userTimeMSec >= 0 ? userTimeMSec : getSystemTimeMSec();
        }

        public static void setUserTimeMSec(long t)
        {
            userTimeMSec = t;
        }

        public static long updateUserTimeMSec()
        {
            userTimeMSec = getSystemTimeMSec();
            return userTimeMSec;
        }

        public static long getSystemTimeMSec()
        {
            return (long)(Time.time * 1000.0);
        }
    }

    public abstract class ALive2DModel
    {
        /// <summary>Canvas size used when no .moc data could be read.</summary>
        public const float DefaultCanvasSize = 1024f;

        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, float> savedParameters = new Dictionary<string, float>();
        private readonly Dictionary<string, float> partsOpacity = new Dictionary<string, float>();
        protected float canvasWidth = DefaultCanvasSize;
        protected float canvasHeight = DefaultCanvasSize;

        public float getCanvasWidth()
        {
            return canvasWidth;
        }

        public float getCanvasHeight()
        {
            return canvasHeight;
        }

        public float getParamFloat(string paramID)
        {
            float v;
            return parameters.TryGetValue(paramID, out v) ? v : 0f;
        }

        /// <summary>Blends the parameter toward value by weight (1 replaces it).</summary>
        public void setParamFloat(string paramID, float value, float weight = 1f)
        {
            float old = getParamFloat(paramID);
            parameters[paramID] = old * (1f - weight) + value * weight;
        }

        public void addToParamFloat(string paramID, float value, float weight = 1f)
        {
            parameters[paramID] = getParamFloat(paramID) + value * weight;
        }

        public void multParamFloat(string paramID, float mult, float weight = 1f)
        {
            parameters[paramID] = getParamFloat(paramID) * (1f + (mult - 1f) * weight);
        }

        public void saveParam()
        {
            savedParameters.Clear();
            foreach (KeyValuePair<string, float> p in parameters)
            {
                savedParameters[p.Key] = p.Value;
            }
        }

        public void loadParam()
        {
            parameters.Clear();
            foreach (KeyValuePair<string, float> p in savedParameters)
            {
                parameters[p.Key] = p.Value;
            }
        }

        public float getPartsOpacity(string partsID)
        {
            float v;
            return partsOpacity.TryGetValue(partsID, out v) ? v : 1f;
        }

        public void setPartsOpacity(string partsID, float opacity)
        {
            partsOpacity[partsID] = opacity;
        }

        /// <summary>Index of a drawable by id; -1 as no drawables are known without the .moc data.</summary>
        public int getDrawDataIndex(string drawDataID)
        {
            return -1;
        }

        public float[] getTransformedPoints(int drawIndex)
        {
            return new float[0];
        }

        public virtual void update()
        {
        }

        public virtual void draw()
        {
        }
    }

    public class Live2DModelUnity : ALive2DModel
    {
        private readonly Dictionary<int, Texture2D> textures = new Dictionary<int, Texture2D>();
        private Matrix4x4 matrix = Matrix4x4.identity;
        private int renderMode = Live2D.L2D_RENDER_DRAW_MESH_NOW;
        private int drawCount;

        public static Live2DModelUnity loadModel(byte[] buf)
        {
            if (buf == null)
            {
                throw new ArgumentNullException("buf");
            }
            return new Live2DModelUnity();
        }

        public void setTexture(int textureNo, Texture2D texture)
        {
            textures[textureNo] = texture;
        }

        public Texture2D getTexture(int textureNo)
        {
            Texture2D t;
            return textures.TryGetValue(textureNo, out t) ? t : null;
        }

        /// <summary>Maps a texture slot onto a region of another (atlas) texture; kept, nothing is drawn.</summary>
        public void setTextureMap(int srcIndex, int dstIndex, float width, float height, float x, float y, bool rotated)
        {
            Texture2D t;
            if (textures.TryGetValue(dstIndex, out t))
            {
                textures[srcIndex] = t;
            }
        }

        public void setMatrix(Matrix4x4 m)
        {
            matrix = m;
        }

        public Matrix4x4 getMatrix()
        {
            return matrix;
        }

        public void setRenderMode(int mode)
        {
            renderMode = mode;
        }

        public int getRenderMode()
        {
            return renderMode;
        }

        public override void draw()
        {
            drawCount++;
        }
    }
}
