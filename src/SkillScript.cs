/*
 * Parses a skill script into a tree of commands. Segments are separated by ';'. A segment without
 * '+' becomes a top-level Com in list. A segment with one or more '+' signs becomes a child nested
 * that many levels down, always under the most recently added node. Each segment is split by ComD
 * into a command name and comma-separated arguments. Each Com also carries a ComPara of flags that
 * is shared with its children through their parent field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SkillScript
{
	public List<Com> list = new List<Com> ();

	public enum Mode
	{
		SKILL,
		SPECIAL,
	}

	public SkillScript (string text)
	{
		init (text);
	}

	private void init (string text)
	{
		string[] s = text.Split (new char[]{ ';' });
		Com parent;
		for (int i = 0; i < s.GetLength (0); i++) {
			// The depth is the longest run of consecutive '+' signs found in the segment, so
			// "++dmg" gives 2.
			if (s [i].IndexOf ("+") >= 0) {
				int plus = 0;
				string plusPlus = "+";
				while (true) {
					if (s [i].IndexOf (plusPlus) >= 0) {
						plus++;
						plusPlus += "+";
					} else {
						break;
					}
				}
				parent = list [list.Count - 1];
				// Walks down depth-1 levels, each time through the last child. So "+x" attaches to
				// the last top-level command, and "++y" attaches to that command's last child.
				// Each of those levels must already exist.
				for (int j = 1; j < plus; j++) {
					parent = (Com)parent.pcom [parent.pcom.Count - 1];
				}
				// The child keeps a reference to its parent's ComPara.
				parent.pcom.Add (makeCom (s [i], parent.para));
			} else {
				// Top-level commands get a null parent ComPara.
				list.Add (makeCom (s [i], null));
			}
		}
	}

	private Com makeCom (string text, ComPara pare)
	{
		Com c = new Com ();
		ComD d = new ComD ();
		d.init (text);
		c.com = d;
		c.pcom = new ArrayList ();
		c.para = new ComPara ();
		c.parent = pare;
		return c;
	}

	public class Com
	{
		public ComD com;
		public ComPara para;
		public ComPara parent;
		public ArrayList pcom = new ArrayList ();
	}

	public class ComPara
	{
		public bool enabled = true; //使用可能か　不発用
		public bool textoff = false; //テキストだけでない　不発用
		public int targetG = -1; //-1ターゲットは攻撃者　敵も味方も
		public int miss = 0; //1ミス確率が強制　-1が外れる
		public bool valueBig = false; //2が強化
		public bool valueSuper = false; //3が超強化
		public bool valuePartyPower = false; //4が自分の攻撃及び魔力でダメージがやわらかくなる
		public bool valueAllPartyPower = false; //5がLv差でダメージが柔らかくなる
		public float valueAllPartyPowerPer = 1f; //5で使用
		public bool targetDead = false; //6が死んでるキャラターゲット
		public int actionNum = 1; //ダメージ　回数
		public int isTarget_type = 0; // 0以外有効にするキャラタイプ
		public int isTarget_chara = 0; // 追加効果を有効にする相手idタイプ
		public int isNotTarget_chara = 0; //　有効にしない相手id
		public bool isTarget_inparty = false; //ターゲットが味方の時のみ
		public bool isTarget_inenemy = false; //ターゲットが敵の時のみ
		public int isTarget_inbadstate = 0;  //213　指定状態異常の状態異常を付与
		public bool isNotTarget_inbadstate; //上記状態異常の時は効かない
		public bool valueRare = false; //0.25x0.64 1.06 3.98を四回引いて強化
		public int[] skillLvValueUp = new int[3]; //lv　指定skilllv上昇すると威力上昇
		public void setSkillLvValueUp (int startlv, int endlv, int value)
		{
			skillLvValueUp [0] = startlv;
			skillLvValueUp [1] = endlv;
			skillLvValueUp [2] = value;
		}

		public int getSkillLvValueUp (int skilllv)
		{
			// For example, start 3, end 5 and value 10: level 4 gives 10 * (4 - 3 + 1) = 20, and
			// level 6 gives 0. A value of 0 turns the bonus off.
			if (skillLvValueUp [2] != 0 && skilllv >= skillLvValueUp [0] && skilllv <= skillLvValueUp [1]) {
				return skillLvValueUp [2] * (skilllv - skillLvValueUp [0] + 1);
			}
			return 0;
		}
	}

	public class ComD
	{
		public string command;
		public string[] para;

		public void init (string text)
		{
			// For example, "++heal:10,2" gives command "heal" and para ["10", "2"]. The command is
			// the text after the last '+' before the ':'.
			string[] s = text.Split (new char[]{ ':' });
			string[] S = s [0].Split (new char[]{ '+' });
			command = S [S.GetLength (0) - 1];
			if (s.GetLength (0) > 1) {
				// para stays null when the segment has no ':'.
				para = s [1].Split (new char[]{ ',' });
			}
		}
	}
}
