/*
 * Declares an empty class that has no members.
 */
namespace Peltevex.Scenes.Facility.Report {
	public class Connect {
	}
}
