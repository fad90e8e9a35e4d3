/*
 * Immutable result for a 200 response: the body as text and as bytes, plus the payload copied
 * unchanged from the originating request.
 */
namespace Game.Http
{
    public struct HttpResponse
    {
        private string mText;
        private byte[] mBytes;
        private string mPayLoad;
        public  HttpResponse(string text, byte[] bytes, string payLoad)
        {
            this.mText = text;
            this.mBytes = bytes;
            this.mPayLoad = payLoad;
        }
        public string Text { get { return mText; } }
        public byte[] Bytes { get { return mBytes; } }
        public string PayLoad { get { return mPayLoad; } }
    }
}
