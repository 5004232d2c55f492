/*
 * Pairs a tool-palette command with HideRules flags and answers flag tests about when the palette
 * hides. UpdateHideInfo finds the first list entry for the same command. If the incoming info
 * carries RevertHideFlag, it toggles HideOnBttnClick on that info and writes it back in place.
 * Otherwise the list is left unchanged.
 */
using System.Collections.Generic;

using EldeVel.Utility;

namespace EldeVel.Model.ToolPalette
{
    //--------------------------------------------- PaletteHideInfo-------------------------------
    public struct PaletteHideInfo
    {        
        /// <summary>
        /// The command type identifies the entry in UpdateHideInfo, while the rules can be changed.
        /// </summary>
        public readonly GuiCommandType m_CommandType;
        public HideRules m_Rules;

        public PaletteHideInfo(EldeVel.Utility.GuiCommandType commandType, HideRules rules)
        {
            this.m_CommandType = commandType;
            this.m_Rules = rules;
        }

        public bool IsDefined
        {
            get
            {
                // Returns false whenever every bit of NotDefined is present in the rules.
                if ((HideRules.NotDefined & m_Rules) == HideRules.NotDefined)
                    return false;
                else
                    return true;
            }
        }

        public bool IsHideOnBttnClick
        {
            get
            {
                if ((HideRules.HideOnBttnClick & m_Rules) == HideRules.HideOnBttnClick)
                    return true;
                else
                    return false;
            }
        }

        public bool IsHideOnToolListClick
        {
            get
            {
                if ((HideRules.HideOnToolListClick & m_Rules) == HideRules.HideOnToolListClick)
                    return true;
                else
                    return false;
            }
        }

        public bool IsHideAfterExecution
        {
            get
            {
                if ((HideRules.HideAfterExecution & m_Rules) == HideRules.HideAfterExecution)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// hideInfo is a struct passed by value, so the toggle below changes only this copy and the
        /// stored entry, never the caller's variable.
        /// </summary>
        public static void UpdateHideInfo(PaletteHideInfo hideInfo, ref List<PaletteHideInfo> hideList)
        {
            // Найдем команду
            for (int i = 0; i < hideList.Count; ++i)
            {
                // Only the first match is considered. If no entry matches, nothing is added.
                if (hideList[i].m_CommandType == hideInfo.m_CommandType)
                {                    
                    if ((hideInfo.m_Rules & HideRules.RevertHideFlag) == HideRules.RevertHideFlag)
                    {
                        // XOR flips the bit: a set HideOnBttnClick is cleared and a clear one is
                        // set, while RevertHideFlag itself stays in the stored value.
                        hideInfo.m_Rules ^= HideRules.HideOnBttnClick;

                        // Изменим информацию о скрытии
                        hideList[i] = hideInfo;        
                    }
                    return;
                }
            }
        }
    }
}
