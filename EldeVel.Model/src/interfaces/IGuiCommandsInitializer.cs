/*
 * Single-method contract that initializes against a supplied IGuiCommandManager.
 */
using EldeVel.Model.Interface;


namespace EldeVel.Model.interfaces
{
	public interface IGuiCommandsInitializer
	{
		void Initialize( IGuiCommandManager mng );
	}
}
