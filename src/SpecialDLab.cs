/*
 * Loads the special-ability table through MyDataLib.loadT; Para gives its column indices, with
 * SCRIPT at column 12.
 */
using UnityEngine;

public class SpecialDLab :MyDataLib {
	/** パラメータ */
    public enum Para{
        ID, NAME, DESCRIPTION, NAMEEN, DESCRIPTIONEN, REMARKS, STARTLV,LVCHANGE, ICON, INVOKE,DEAD,INVOKENUM, SCRIPT
    }
    public enum Invoke{
        INIT,SKILLBUTTON,BEFOREORDERMAKE,TURNSTART,BEFOREDAMAGE,DAMAGE,TURNEND
    }

    public SpecialDLab(string filename){
        loadT(filename);
    }

}
