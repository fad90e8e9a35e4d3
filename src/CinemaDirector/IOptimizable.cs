namespace CinemaDirector
{
    /// <summary>
    /// 在游戏运行时提供了优化对象之前对象的能力。优化通常是初始化对象操作像一个渐变轨道.
    /// </summary>
    interface IOptimizable
    {
        /// <summary>
        /// 指示是否可以被优化.
        /// </summary>
        bool CanOptimize { get; set; }

        /// <summary>
        /// CanOptimize is settable, so the flag can be cleared to skip this call.
        /// </summary>
        void Optimize();
    }
}
