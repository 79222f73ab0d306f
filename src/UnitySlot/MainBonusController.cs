/*
 * Runs the bonus game named by the first current super game: Awake hides every entry, and OnEnable
 * activates only the entry whose GameObject name equals that keyword, then calls its Init.
 */
using UnityEngine;

namespace UnitySlot
{
public class MainBonusController : MonoBehaviour
{
    [SerializeField]
    private BonusGameBase[] superGames;

    void Awake()
    {
        for (int i = 0; i < superGames.Length; i++)
        {
            if (superGames[i] == null) continue;
            superGames[i].gameObject.SetActive(false);
        }
    }

	void OnEnable ()
	{
	    var isSuper = GameState.CurrentGame.CurrentSuperGames.Count > 0;
	    string name = isSuper ? GameState.CurrentGame.CurrentSuperGames[0].Keyword : string.Empty;

	    // Does nothing when there is no super game or its keyword is null.
	    if (name == null || !isSuper) return;
		StartGame(name);
	}

    void StartGame(string name)
    {
		LogUtil.D("StartGame - " + name);
	    int playIndex = -1;
	    for (int i = 0; i < superGames.Length; i++)
	    {
	        bool isChosen = superGames[i] != null && superGames[i].name == name;
	        if (superGames[i] != null)
	            superGames[i].gameObject.SetActive(isChosen);
	        if (isChosen)
	        {
	            playIndex = i;
	        }
	    }
	    // If several entries share the name, all of them are shown but only the last gets Init;
	    // with no match, all entries stay hidden.
	    if (playIndex != -1)
        { 
            superGames[playIndex].Init();
        }
    }
}
}
