/*
 * Holds application-wide constants, the program name and version strings, and ColChar. ColChar
 * turns a 1-based spreadsheet column number into its letter label through a fixed table covering
 * columns 1 to 208, that is A to GZ.
 */
using System;


// Глобальные настройки
public static class  Globals
{




    // Название приложения
    public static  readonly string ProgramName = "ZamerSeti";
    // Версия
    public static readonly string Version = "1.22";












    /// <summary>
    /// Получить букву столбца
    /// </summary>
    ///<returns>возвращает букву столбца</returns>
    public static string ColChar(int? ColNum)
    {
        // The result starts empty, so any number outside 1 to 208, including zero and negatives,
        // returns an empty string rather than a label.
        string i = "";

        // A null column number skips the table entirely and produces the literal text "null",
        // which differs from the empty result for an out-of-range number.
        if (ColNum != null)
        {

            // The table follows the usual spreadsheet scheme. For n above 26, with integer
            // division, the first letter sits at zero-based alphabet position (n−1)/26 − 1 and the
            // second at zero-based position (n−1)%26. Example: 208 gives 207/26 = 7, position 6,
            // G, and 207%26 = 25, Z, so "GZ".
            switch (ColNum)
            {
                // Columns 1 to 26 are the single letters A to Z, each column number equal to the
                // letter's position in the alphabet counting A as 1.
                case 1:
                    i = "A";
                    break;
                case 2:
                    i = "B";
                    break;
                case 3:
                    i = "C";
                    break;
                case 4:
                    i = "D";
                    break;
                case 5:
                    i = "E";
                    break;
                case 6:
                    i = "F";
                    break;
                case 7:
                    i = "G";
                    break;
                case 8:
                    i = "H";
                    break;
                case 9:
                    i = "I";
                    break;
                case 10:
                    i = "J";
                    break;
                case 11:
                    i = "K";
                    break;
                case 12:
                    i = "L";
                    break;
                case 13:
                    i = "M";
                    break;
                case 14:
                    i = "N";
                    break;
                case 15:
                    i = "O";
                    break;
                case 16:
                    i = "P";
                    break;
                case 17:
                    i = "Q";
                    break;
                case 18:
                    i = "R";
                    break;
                case 19:
                    i = "S";
                    break;
                case 20:
                    i = "T";
                    break;
                case 21:
                    i = "U";
                    break;
                case 22:
                    i = "V";
                    break;
                case 23:
                    i = "W";
                    break;
                case 24:
                    i = "X";
                    break;
                case 25:
                    i = "Y";
                    break;
                case 26:
                    i = "Z";
                    break;
                // From 27 on, labels have two letters. Example: 27 gives 26/26 = 1, position 0, A,
                // and 26%26 = 0, A, so "AA". Every number from 27 to 52 keeps (n−1)/26 = 1 and so
                // starts with A.
                case 27:
                    i = "AA";
                    break;
                case 28:
                    i = "AB";
                    break;
                case 29:
                    i = "AC";
                    break;
                case 30:
                    i = "AD";
                    break;
                case 31:
                    i = "AE";
                    break;
                case 32:
                    i = "AF";
                    break;
                case 33:
                    i = "AG";
                    break;
                case 34:
                    i = "AH";
                    break;
                case 35:
                    i = "AI";
                    break;
                case 36:
                    i = "AJ";
                    break;
                case 37:
                    i = "AK";
                    break;
                case 38:
                    i = "AL";
                    break;
                case 39:
                    i = "AM";
                    break;
                case 40:
                    i = "AN";
                    break;
                case 41:
                    i = "AO";
                    break;
                case 42:
                    i = "AP";
                    break;
                case 43:
                    i = "AQ";
                    break;
                // Example: 44 gives 43/26 = 1, so A, and 43%26 = 17, the eighteenth letter R, so
                // "AR".
                case 44:
                    i = "AR";
                    break;
                case 45:
                    i = "AS";
                    break;
                case 46:
                    i = "AT";
                    break;
                case 47:
                    i = "AU";
                    break;
                case 48:
                    i = "AV";
                    break;
                case 49:
                    i = "AW";
                    break;
                case 50:
                    i = "AX";
                    break;
                case 51:
                    i = "AY";
                    break;
                case 52:
                    i = "AZ";
                    break;
                // 53 starts the B block: 52/26 = 2 picks B and 52%26 = 0 picks A. Each later block
                // is 26 numbers long and begins at 26·k + 1.
                case 53:
                    i = "BA";
                    break;
                case 54:
                    i = "BB";
                    break;
                case 55:
                    i = "BC";
                    break;
                case 56:
                    i = "BD";
                    break;
                case 57:
                    i = "BE";
                    break;
                case 58:
                    i = "BF";
                    break;
                case 59:
                    i = "BG";
                    break;
                case 60:
                    i = "BH";
                    break;
                case 61:
                    i = "BI";
                    break;
                case 62:
                    i = "BJ";
                    break;
                case 63:
                    i = "BK";
                    break;
                case 64:
                    i = "BL";
                    break;
                case 65:
                    i = "BM";
                    break;
                case 66:
                    i = "BN";
                    break;
                case 67:
                    i = "BO";
                    break;
                case 68:
                    i = "BP";
                    break;
                case 69:
                    i = "BQ";
                    break;
                case 70:
                    i = "BR";
                    break;
                // Example: 71 gives 70/26 = 2, B, and 70%26 = 18, S, so "BS".
                case 71:
                    i = "BS";
                    break;
                case 72:
                    i = "BT";
                    break;
                case 73:
                    i = "BU";
                    break;
                case 74:
                    i = "BV";
                    break;
                case 75:
                    i = "BW";
                    break;
                case 76:
                    i = "BX";
                    break;
                case 77:
                    i = "BY";
                    break;
                case 78:
                    i = "BZ";
                    break;
                // 79 = 26·3 + 1 begins the C block, which runs to CZ at 104.
                case 79:
                    i = "CA";
                    break;
                case 80:
                    i = "CB";
                    break;
                case 81:
                    i = "CC";
                    break;
                case 82:
                    i = "CD";
                    break;
                case 83:
                    i = "CE";
                    break;
                case 84:
                    i = "CF";
                    break;
                case 85:
                    i = "CG";
                    break;
                case 86:
                    i = "CH";
                    break;
                case 87:
                    i = "CI";
                    break;
                case 88:
                    i = "CJ";
                    break;
                case 89:
                    i = "CK";
                    break;
                case 90:
                    i = "CL";
                    break;
                case 91:
                    i = "CM";
                    break;
                case 92:
                    i = "CN";
                    break;
                case 93:
                    i = "CO";
                    break;
                case 94:
                    i = "CP";
                    break;
                case 95:
                    i = "CQ";
                    break;
                case 96:
                    i = "CR";
                    break;
                case 97:
                    i = "CS";
                    break;
                case 98:
                    i = "CT";
                    break;
                case 99:
                    i = "CU";
                    break;
                // Example: 100 gives 99/26 = 3, C, and 99%26 = 21, V, so "CV".
                case 100:
                    i = "CV";
                    break;
                case 101:
                    i = "CW";
                    break;
                case 102:
                    i = "CX";
                    break;
                case 103:
                    i = "CY";
                    break;
                case 104:
                    i = "CZ";
                    break;
                // 105 = 26·4 + 1 begins the D block, ending with DZ at 130.
                case 105:
                    i = "DA";
                    break;
                case 106:
                    i = "DB";
                    break;
                case 107:
                    i = "DC";
                    break;
                case 108:
                    i = "DD";
                    break;
                case 109:
                    i = "DE";
                    break;
                case 110:
                    i = "DF";
                    break;
                case 111:
                    i = "DG";
                    break;
                case 112:
                    i = "DH";
                    break;
                case 113:
                    i = "DI";
                    break;
                case 114:
                    i = "DJ";
                    break;
                case 115:
                    i = "DK";
                    break;
                case 116:
                    i = "DL";
                    break;
                case 117:
                    i = "DM";
                    break;
                case 118:
                    i = "DN";
                    break;
                case 119:
                    i = "DO";
                    break;
                case 120:
                    i = "DP";
                    break;
                case 121:
                    i = "DQ";
                    break;
                case 122:
                    i = "DR";
                    break;
                case 123:
                    i = "DS";
                    break;
                case 124:
                    i = "DT";
                    break;
                case 125:
                    i = "DU";
                    break;
                case 126:
                    i = "DV";
                    break;
                case 127:
                    i = "DW";
                    break;
                case 128:
                    i = "DX";
                    break;
                case 129:
                    i = "DY";
                    break;
                case 130:
                    i = "DZ";
                    break;
                // 131 = 26·5 + 1 begins the E block, ending with EZ at 156.
                case 131:
                    i = "EA";
                    break;
                case 132:
                    i = "EB";
                    break;
                case 133:
                    i = "EC";
                    break;
                case 134:
                    i = "ED";
                    break;
                case 135:
                    i = "EE";
                    break;
                case 136:
                    i = "EF";
                    break;
                case 137:
                    i = "EG";
                    break;
                case 138:
                    i = "EH";
                    break;
                case 139:
                    i = "EI";
                    break;
                // Example: 140 gives 139/26 = 5, position 4, E, and 139%26 = 9, J, so "EJ".
                case 140:
                    i = "EJ";
                    break;
                case 141:
                    i = "EK";
                    break;
                case 142:
                    i = "EL";
                    break;
                case 143:
                    i = "EM";
                    break;
                case 144:
                    i = "EN";
                    break;
                case 145:
                    i = "EO";
                    break;
                case 146:
                    i = "EP";
                    break;
                case 147:
                    i = "EQ";
                    break;
                case 148:
                    i = "ER";
                    break;
                case 149:
                    i = "ES";
                    break;
                case 150:
                    i = "ET";
                    break;
                case 151:
                    i = "EU";
                    break;
                case 152:
                    i = "EV";
                    break;
                case 153:
                    i = "EW";
                    break;
                case 154:
                    i = "EX";
                    break;
                case 155:
                    i = "EY";
                    break;
                case 156:
                    i = "EZ";
                    break;
                // 157 = 26·6 + 1 begins the F block, ending with FZ at 182.
                case 157:
                    i = "FA";
                    break;
                case 158:
                    i = "FB";
                    break;
                case 159:
                    i = "FC";
                    break;
                case 160:
                    i = "FD";
                    break;
                case 161:
                    i = "FE";
                    break;
                case 162:
                    i = "FF";
                    break;
                case 163:
                    i = "FG";
                    break;
                case 164:
                    i = "FH";
                    break;
                case 165:
                    i = "FI";
                    break;
                case 166:
                    i = "FJ";
                    break;
                case 167:
                    i = "FK";
                    break;
                case 168:
                    i = "FL";
                    break;
                case 169:
                    i = "FM";
                    break;
                case 170:
                    i = "FN";
                    break;
                case 171:
                    i = "FO";
                    break;
                case 172:
                    i = "FP";
                    break;
                case 173:
                    i = "FQ";
                    break;
                case 174:
                    i = "FR";
                    break;
                case 175:
                    i = "FS";
                    break;
                case 176:
                    i = "FT";
                    break;
                case 177:
                    i = "FU";
                    break;
                case 178:
                    i = "FV";
                    break;
                case 179:
                    i = "FW";
                    break;
                case 180:
                    i = "FX";
                    break;
                case 181:
                    i = "FY";
                    break;
                case 182:
                    i = "FZ";
                    break;
                // 183 = 26·7 + 1 begins the G block, the last one the table holds.
                case 183:
                    i = "GA";
                    break;
                case 184:
                    i = "GB";
                    break;
                case 185:
                    i = "GC";
                    break;
                case 186:
                    i = "GD";
                    break;
                case 187:
                    i = "GE";
                    break;
                case 188:
                    i = "GF";
                    break;
                case 189:
                    i = "GG";
                    break;
                case 190:
                    i = "GH";
                    break;
                case 191:
                    i = "GI";
                    break;
                case 192:
                    i = "GJ";
                    break;
                case 193:
                    i = "GK";
                    break;
                case 194:
                    i = "GL";
                    break;
                case 195:
                    i = "GM";
                    break;
                case 196:
                    i = "GN";
                    break;
                case 197:
                    i = "GO";
                    break;
                case 198:
                    i = "GP";
                    break;
                case 199:
                    i = "GQ";
                    break;
                case 200:
                    i = "GR";
                    break;
                case 201:
                    i = "GS";
                    break;
                case 202:
                    i = "GT";
                    break;
                case 203:
                    i = "GU";
                    break;
                case 204:
                    i = "GV";
                    break;
                case 205:
                    i = "GW";
                    break;
                case 206:
                    i = "GX";
                    break;
                case 207:
                    i = "GY";
                    break;
                // 208 is the last number mapped. Any number from 209 up matches no case and
                // returns the empty string set at the start.
                case 208:
                    i = "GZ";
                    break;
            }
        }
        else
        {
            // This text comes back as an ordinary value. A caller that must tell a missing number
            // from an unmapped one can compare against "null" versus the empty string.
            i = "null";
        }
        // One of three outcomes reaches here: a label from the table, an empty string for an
        // unmapped number, or "null".
        return i;
    }








}
