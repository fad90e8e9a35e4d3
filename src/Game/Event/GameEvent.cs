namespace Game.Event
{
    /// <summary>
    /// What a listener receives: Param is the data given to EventCenter.SendEvent (null when none).
    /// A DelayTime above zero makes SendEvent deliver the event that many seconds later.
    /// A value type, so default(GameEvent) is an empty event; comparing one with null is false.
    /// </summary>
    public struct GameEvent
    {
        public object Param;
        public float DelayTime;

        public GameEvent(object param, float delayTime = 0f)
        {
            Param = param;
            DelayTime = delayTime;
        }

        public static bool operator ==(GameEvent a, GameEvent b)
        {
            return Equals(a.Param, b.Param) && a.DelayTime == b.DelayTime;
        }

        public static bool operator !=(GameEvent a, GameEvent b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is GameEvent && this == (GameEvent)obj;
        }

        public override int GetHashCode()
        {
            return (Param != null ? Param.GetHashCode() : 0) ^ DelayTime.GetHashCode();
        }
    }
}
