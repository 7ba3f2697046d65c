/*
 * Gives each facility kind a fixed integer code, 1 through 12 with no gaps. As const fields, these
 * values are compiled into every place that uses them.
 */
using UnityEngine;

namespace Peltevex.Server.Define
{
public class Facility
{
	public const int GACHA			= 1;
	public const int BUILDUP		= 2;
	public const int FUSION			= 3;
	public const int SOCIETY		= 4;
	public const int PICTURES		= 5;
	public const int SHOP			= 6;
	public const int GOLD			= 7;
	public const int MAGNETITE		= 8;
	public const int BLEND			= 9;
	public const int CP				= 10;
    public const int DISPATCH       = 11;
    public const int DAILY_SHOP     = 12;
}
}
