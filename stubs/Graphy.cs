// Stand-in for the Graphy performance-monitor plug-in: only Tayx.Graphy.GraphyManager with the nested enums that
// the interfaces in src/Tayx/Graphy/UI name as parameter types. Nothing uses the values.
namespace Tayx.Graphy
{
	public class GraphyManager
	{
		public enum ModuleState { }
		public enum ModulePosition { }
	}
}
