/*
 * Holds the data for one skill: its name, whether it is active or passive, one parameter line per
 * level, and the description templates. The name methods add a Roman level suffix. The description
 * methods clamp the level, take the number from that level's parameter line, scale it by
 * `description_coef`, round it, and put it into a format template.
 */
using System;
using System.Globalization;
using UnityEngine;
using Galvaro.Tools;

namespace GameCore.Common.Game.Skills{
    public class SkillData{

        public int id;
        public string name; 
        public bool isActive;
        /// <summary>
        /// Each entry is a parameter line for one level, in order. The number in a line is the part
        /// after its first '='.
        /// </summary>
        public string[] parameters = new string[3];
        public string description_tree;
        public string description_dialog;
        public string description_level;
        public float description_coef = 1;
        public string effectname = String.Empty;

        public string GetNameWithLevel(int level){
            string levelName = name;

            // Levels 1 to 5 get -I to -V, for example level 3 gives "Name-III". Any level above 5
            // gets -X, and 0 or below returns the bare name.
            if(level > 0)
                switch(level){
                    case 1:
                        return name+"-I";        
                    case 2:
                        return name+"-II";        
                    case 3:
                        return name+"-III";        
                    case 4:
                        return name+"-IV";        
                    case 5:
                        return name+"-V";        
                    default:
                        return name+"-X";        

                }
            
            return levelName;
        }

        public string GetNameWithLevelAndActiveState(int level){
            // The name is uppercased before the active or passive tag is added.
            var levelName = GetNameWithLevel(level).ToUpper();
            if(isActive)
                levelName += " (акт.)";
            else
                levelName += " (пас.)";
            return levelName;
        }

        public string GetDescriptionForTree(int level){       

            // The level is clamped to 1 up to `parameters.Length` and then made zero-based. With
            // three lines, level 0 reads the first line and level 7 reads the third.
            if(level < 1)
                level = 1;
            if(level > parameters.Length)
                level = parameters.Length;
            
            level--;

            // For example, a line "speed=0.15" with a coef of 100 gives 15, which fills {0} in the
            // template.
            var description = string.Format(description_tree, Mathf.RoundToInt(GetParamValue(parameters[level]) * description_coef).ToString());
            description = GalvaroTextTool.CheckNumericValues(description);
            return description;
            }

        public string GetDescriptionForLevel(int level){

            if(level < 1)
                level = 1;
            if(level > parameters.Length)
                level = parameters.Length;
            
            level--;

            var description = string.Format(description_level, Mathf.RoundToInt(GetParamValue(parameters[level]) * description_coef).ToString());
            return GalvaroTextTool.CheckNumericValues(description);            
            }

        public float GetParamValue(string paramLine){
            string param = string.Empty;
            var isNegative = false;
            // Starts after the first '='; with none, IndexOf gives -1 and the whole line is read.
            var start = paramLine.IndexOf("=")+1;
            // Further '=' signs are skipped. A '-' anywhere before the number makes the value
            // negative, digits and dots are collected, and any other character ends the scan. For
            // example "x=-1.5;" gives -1.5.
            for(int i = start; i < paramLine.Length; i++)
                if(paramLine[i].Equals('=') == true)
                    continue;
                else if(paramLine[i].Equals('-') == true)
                    isNegative = true;
                else if(char.IsDigit(paramLine[i]) == true || paramLine[i].Equals('.') == true)
                    param += paramLine[i];
                else
                    break;
            
            // A line with no digits, such as "a=b", gives 0. Two dots in the collected text make
            // float.Parse throw a FormatException.
            if(string.IsNullOrEmpty(param) == true)
                return 0f;
            if(isNegative == true)
                return -(float.Parse(param, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture));
            else
                return float.Parse(param, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
        }
    }
}
