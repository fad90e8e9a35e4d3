// Stands in for the game server's copy of the config tables: the same plain tables the player's content
// has (player/tables/<Name>.txt), read with the client's own TextConverter into the Game.Config classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Config;

namespace GameServer
{
    public static class Tables
    {
        private static Dictionary<Type, Dictionary<int, IConfig>> tables = new Dictionary<Type, Dictionary<int, IConfig>>();

        /// <summary>
        /// Reads every table file whose name is a Game.Config class; a table with no file is empty.
        /// </summary>
        internal static void Load(string dir)
        {
            Dictionary<Type, Dictionary<int, IConfig>> read = new Dictionary<Type, Dictionary<int, IConfig>>();
            foreach (string file in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.txt") : new string[0])
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (typeof(IConfig).Assembly.GetType("Game.Config." + name, false, true) == null)
                {
                    continue;
                }
                Dictionary<int, IConfig> rows = new Dictionary<int, IConfig>();
                read[TextConverter.Deserilize(name, File.ReadAllText(file), rows)] = rows;
            }
            tables = read;
        }

        /// <summary>
        /// The row with this key, or null.
        /// </summary>
        public static T Get<T>(int id) where T : class, IConfig
        {
            IConfig row = null;
            Dictionary<int, IConfig> rows;
            if (tables.TryGetValue(typeof(T), out rows))
            {
                rows.TryGetValue(id, out row);
            }
            return row as T;
        }

        /// <summary>
        /// Every row of the table, in file order.
        /// </summary>
        public static List<T> List<T>() where T : class, IConfig
        {
            Dictionary<int, IConfig> rows;
            return tables.TryGetValue(typeof(T), out rows) ? rows.Values.Cast<T>().ToList() : new List<T>();
        }

        /// <summary>
        /// The ConstConfig row of a key (keyed by the key's hash, as the client looks it up), or null.
        /// </summary>
        public static ConstConfig Const(string key)
        {
            return Get<ConstConfig>(key.GetHashCode());
        }
    }
}
