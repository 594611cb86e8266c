/// <summary>
/// Lets an object be switched to an integer visual mode.
/// </summary>
public interface ISwitchable {

	void setVisualMode(int mode);
	
}
