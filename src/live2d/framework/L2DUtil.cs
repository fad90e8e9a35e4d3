/*
 * Builds colour-adjust and model-placement matrices on L2DMatrix44. CreateHslMatrix chains a hue
 * rotation about the grey axis, a saturation scale in a rotated frame and a lightness scale into
 * one matrix. L2DModelMatrix places a model of fixed unscaled size by multiplying that size by the
 * current scale, so the size should be set before positioning.
 */
using UnityEngine;

namespace live2d.framework
{
    public class L2DColorConvertUtil
    {
        public static L2DMatrix44 CreateHslMatrix(float hue, float sat, float light)
        {
            //Color to Gray
            Vector3 lumFactor = new Vector3(1.0f, 1.0f, 1.0f);
            Vector3 Gray = new Vector3(1.0f, 1.0f, 1.0f);
            Gray.Normalize();

            L2DMatrix44 mtx = new L2DMatrix44();

            mtx.multRotate(hue, Gray);
            //Change Color-Sat
            //Converting Coordinates
            Vector3 hueCol = new Vector3(1.0f, 0.0f, 0.0f);
            Vector3 vecA = Vector3.Cross(lumFactor, hueCol);
            vecA.Normalize();

            float val = -Vector3.Angle(lumFactor, hueCol) / 180.0f * 3.1415927f;

            float s;
            // Works out as s = 1 - |sat|/100, so sat 30 and sat -30 both give 0.7.
            if (sat > 0.0f)
                s = 1.0f - 0.01f * sat;
            else
                s = 1.0f + 0.01f * sat;

            mtx.multRotate(val * 180 / 3.1415927f, vecA);
            mtx.multScale(1.0f, s, s);

            mtx.multRotate(-val * 180 / 3.1415927f, vecA);


            //Change Color-Light  

            float light100 = light * 0.01f;
            // light 40 scales by 0.6 about the pivot (1,1,1), which pulls colours toward white;
            // light -40 scales by 0.6 about the origin, which pulls them toward black.
            if (light100 > 0)
            {
                float scale100 = 1.0f - light100;
                mtx.multTranslate(1.0f, 1.0f, 1.0f);
                mtx.multScale(scale100, scale100, scale100);
                mtx.multTranslate(-1.0f, -1.0f, -1.0f);
            }
            else
            {
                float scale100 = 1.0f + light100;
                mtx.multScale(scale100, scale100, scale100);
            }

            return mtx;
        }
    }

    public class L2DModelMatrix : L2DMatrix44
    {
        public L2DModelMatrix(float w, float h)
        {
            this.width = w;
            this.height = h;
        }

        public void setPosition(float x, float y)
        {
            translate(x, y);
        }

        public void setCenterPosition(float x, float y)
        {
            // With width 100 and scaleX 0.02, w is 2, so the left edge moves to x - 1.
            float w = width * getScaleX();
            float h = height * getScaleY();

            translate(x - w / 2.0f, y - h / 2.0f);
        }

        public void top(float y)
        {
            setY(y);
        }

        public void bottom(float y)
        {
            float h = height * getScaleY();
            translateY(y - h);
        }

        public void left(float x)
        {
            setX(x);
        }

        public void right(float x)
        {
            float w = width * getScaleX();
            translateX(x - w);
        }

        public void centerX(float x)
        {
            float w = width * getScaleX();
            translateX(x - (w / 2.0f));
        }

        public void centerY(float y)
        {
            float h = height * getScaleY();
            translateY(y - (h / 2.0f));
        }

        public void setX(float x)
        {
            translateX(x);
        }

        public void setY(float y)
        {
            translateY(y);
        }

        public void setHeight(float h)
        {
            float scaleX = h / height;
            // The negated Y scale flips the vertical axis while keeping the aspect ratio: height 4
            // and h 2 give scales 0.5 and -0.5.
            float scaleY = -scaleX;
            scale(scaleX, scaleY);
        }

        public void setWidth(float w)
        {
            float scaleX = w / width;
            float scaleY = -scaleX;
            scale(scaleX, scaleY);
        }

        /// <summary>
        /// Unscaled model size from the constructor, which every edge and centre method multiplies
        /// by the current scale.
        /// </summary>
        private float width;
        private float height;
    }

}
