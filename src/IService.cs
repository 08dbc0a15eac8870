/// <summary>
/// A game service held by GameService: onRegister subscribes its events in each scene, onInit runs
/// once at start, onTickSec once a second and save when the game quits.
/// </summary>
public interface IService
{
	void onRegister();
	void onInit();
	void onTickSec();
	void save();
}
