/*
 * Scans the SCRIPT column of every skill and special row against a command table loaded from
 * "scriptcommandcheck" and logs rows with unknown commands or wrong parameter counts. Update runs
 * the scan once, on the 100th frame, re-reading the two tables from GameData if they were null at
 * Start.
 */
using UnityEngine;

public class ScriptChecker : MonoBehaviour {
    public GameData gd;
    SkillDLab lib_skill;
    SpecialDLab lib_spe;
    MyWork w;
    MyDataLib lib;
    int count;

    void Start() {
        lib_skill=gd.lib_skill;
        lib_spe=gd.lib_spe;
        w=gameObject.AddComponent<MyWork>();
        lib=new MyDataLib();
        lib.loadT("scriptcommandcheck");
    }

    void Update() {
        count++;
        if(count==100){
            if(lib_skill==null){
                lib_skill=gd.lib_skill;
                lib_spe=gd.lib_spe;
            }
            checkAll(0);
            checkAll(1);
        }
    }

    /// <summary>
    /// The local lib only selects the table being scanned; check and getLibParaNum still read the
    /// lib field, the command table. Errors are logged with column 1, the NAME column in both
    /// tables.
    /// </summary>
    private void checkAll(int mode){
        MyDataLib lib;
        if(mode==0){
            lib=lib_skill;
        }else{
            lib=lib_spe;
        }
        int len=lib_skill.data.GetLength(0);
        if(mode==1){
            len=lib_spe.data.GetLength(0);
        }
        for(int i=0; i<len; i++){
            string err=string.Empty;
            if(mode==0){
                err=check(lib.data[i,(int)SkillDLab.Para.SCRIPT]);
            }else{
                err=check(lib.data[i,(int)SpecialDLab.Para.SCRIPT]);
            }
            if(err.Length>0){
                Debug.Log("["+lib.data[i,1]+"]"+err);
            }
        }
    }

    /// <summary>
    /// Splits the script on ';' and each command on ':', skipping Text and names under two
    /// characters, such as the empty piece after a trailing ';'. A name also matches a row when
    /// prefixed with "+" or "++". A failing command adds "name:reason;" to the returned string; an
    /// empty string means no problem was found.
    /// </summary>
    private string check(string sc){
        string[] part=sc.Split(';');
        string str=string.Empty;
        for(int i=0; i<part.GetLength(0); i++){
            string[] each=part[i].Split(':');
            if(each[0].Equals("Text")){
                continue;
            }
            if(each[0].Length<2){
                continue;
            }
            bool targetSame=false;//対象のｺﾏﾝﾄﾞが存在するかどうか
            bool paraNumSame=false;//パラメータの数が元から同じかどうか
            string memo=string.Empty;
            
            for(int k=0; k<lib.data.GetLength(0); k++){
                if(lib.data[k,0].Equals(each[0]) || each[0].Equals("+"+lib.data[k,0])|| each[0].Equals("++"+lib.data[k,0])){
                    targetSame=true;
                    if(each.GetLength(0)>1){
                        string[] p=each[1].Split(',');
                        if(p.GetLength(0)==getLibParaNum(k)){
                            paraNumSame=true;
                        }else{
                            paraNumSame=false;
                            memo="パラメータ数違う";
                        }
                    }else{
                        paraNumSame=true;
                    }
                    break;
                }
            }
            if(!targetSame){
                memo="ｺﾏﾝﾄﾞ名違う,"+memo;
            }
            if(!targetSame || !paraNumSame){
                str=str+each[0]+":"+memo+";";
            }
        }
        return str;
    }

    /// <summary>
    /// Counts filled cells from column 1 until the first null or empty one; a row "Atk","a","b",""
    /// gives 2.
    /// </summary>
    private int getLibParaNum(int index){
        int n=0;
        for(int k=1; k<lib.data.GetLength(1); k++){
            if(lib.data[index,k]!=null && lib.data[index,k].Length>0){
                n++;
            }else{
                break;
            }
        }
        return n;
    }

}
