/*
 * Plain data holder of public fields: aircraft counts, a wait time, a hangar index and plane
 * numbers.
 */
using System.Collections.Generic;

public class AirWarCVShipData
{
	public int                      have_number;
	public int                      max_aircraft_number;

	public int                      current_number;
	public float                    current_wait_time;
	public int                      current_hanger_index;

	public List<int>                left_plane_number;
}
