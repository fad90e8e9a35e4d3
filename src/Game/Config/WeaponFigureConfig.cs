namespace Game.Config
{
    //策划约定 字段名（可选）
    public class WeaponFigureConfig : IConfig
    {
        /// <summary>
		/// Id:Id
		/// </summary>
        public int id;
        /// <summary>
		/// 描述:des
		/// </summary>
        public string des;
        /// <summary>
		/// ICON:icon
		/// </summary>
        public string icon;
        /// <summary>
		/// 炮台模型:weaponModel
		/// </summary>
        public string weaponModel;
        /// <summary>
		/// 炮台低模模型:weaponLowModel
		/// </summary>
        public string weaponLowModel;

        /// <summary>
        /// The model fields are resource names used as they stand.
        /// </summary>
        public int Key
        {
            get { return id; }
        }
    }
}
