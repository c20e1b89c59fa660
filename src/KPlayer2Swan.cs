/*
 * Switches the session into a swan-riding mode. Start disables the player manager and enables the
 * slow hazard. Update waits until a major player exists, moves the swan to it and mounts it. It
 * then attaches the major player's group partner, found in groupPlayers by name, to the swan. It
 * retries every frame until a mount succeeds and a group entry matches.
 */
using UnityEngine;

public class KPlayer2Swan : MonoBehaviour
{

    private bool _runOnce = true;

    void Start()
    {
        KPlayerManager.Instance.active = false;
        KHazardSlow.SlowActived = true;
    }

    void Update()
    {

        if (_runOnce && KPlayerMajor.Instance)
        {
            string majorName = KPlayerMajor.Instance.name;

            // Cuts the name at the first "(", e.g. "hero(Clone)" becomes "hero".
            int paren = majorName.IndexOf("(");
            if (paren != -1)
            {
                majorName = majorName.Substring(0, paren);
            }

            KPlayerMajor horse = KPlayerManager.GetMajorPlayerByName("swan");

            KPlayerHelper.Horse = horse;

            // The swan is moved onto the player before mounting.
            horse.transform.position = KPlayerMajor.Instance.transform.position;
            if (KPlayerMajor.Instance.TryMount(horse))
            {
                string[] groupPlayers = KPlayerManager.Instance.groupPlayers;
                print(majorName);
                // Each entry is "a,b": whichever side matches the major name, the minor player
                // named on the other side is attached.
                foreach (string gpStr in groupPlayers)
                {
                    string[] gp = gpStr.Split(',');
                    print(gpStr);
                    if (majorName.Equals(gp[0]))
                    {
                        horse.TryAttach(KPlayerManager.GetMinorPlayerByName(gp[1]));
                        _runOnce = false;
                        break;
                    }
                    else if (majorName.Equals(gp[1]))
                    {
                        horse.TryAttach(KPlayerManager.GetMinorPlayerByName(gp[0]));
                        _runOnce = false;
                        break;
                    }
                }

            }
        }
    }
}
