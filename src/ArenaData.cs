/*
 * Keeps the last arena_basic_info passed to SetInfo in AremaInfo.
 */
using NetProto.Proto;

public class ArenaData
{
		public arena_basic_info AremaInfo;

		public ArenaData()
		{
		}

		public void SetInfo(arena_basic_info _arena_match_info)
		{
				AremaInfo = _arena_match_info;
		}
}
