/*
 * Decodes a base64-style string of four-character groups into bytes and logs the result on Start.
 * Each character's 6-bit value is obtained with int.Parse on that single character.
 */
using System;
using UnityEngine;

public class TizenDecrypt : MonoBehaviour {

    static string password = "PASSWORD_PLACEHOLDER";

    private void Start() {
        char[] charsTable = { 
            'A',  'B',  'C',  'D',  'E',  'F',  'G',  'H',
            'I',  'J',  'K',  'L',  'M',  'N',  'O',  'P',
            'Q',  'R',  'S',  'T',  'U',  'V',  'W',  'X',
            'Y',  'Z',  'a',  'b',  'c',  'd',  'e',  'f',
            'g',  'h',  'i',  'j',  'k',  'l',  'm',  'n',
            'o',  'p',  'q',  'r',  's',  't',  'u',  'v',
            'w',  'x',  'y',  'z',  '0',  '1',  '2',  '3',
            '4',  '5',  '6',  '7',  '8',  '9',  '+',  '/',
            };

        // Maps each table character's code to its index 0–63; the 128 slots cover every ASCII code
        // used in the table.
        var ctable = new int[128];
        for(int i=0;i<charsTable.Length;i++) {
            ctable[ charsTable[i] ] = i;
        }

        Debug.Log(base64Decode(password));
    }

    public static byte[] base64Decode(string s) {
        // The output length is three bytes per four characters, minus one byte for each trailing
        // '='. For example, 8 characters ending in "==" give 6 - 2 = 4 bytes.
        int padding = s.EndsWith("==") ? 2 : s.EndsWith("=") ? 1 : 0;
        var result = new byte[s.Length *3/4 - padding];
        int inMask  = 0xFF;
        int outCursor =  0;
        for(int inCursor=0;inCursor<s.Length;inCursor+=4) {
            // int.Parse throws FormatException for any character that is not a digit.
            int sx  = int.Parse( s[inCursor+0].ToString());
            int sx1 = int.Parse( s[inCursor+1].ToString());
            result[outCursor++] = (byte) ((( sx << 2 | sx1 >> 4 )) & inMask);
            // Stops once the output is full, so the '=' characters of a padded last group are
            // never parsed.
            if(outCursor >= result.Length) {
                break;
            }
            int sx2 = int.Parse( s[inCursor+2].ToString());
            result[outCursor++] = (byte) ((( sx1 << 4 | sx2 >> 2)) & inMask);
            if(outCursor >= result.Length) {
                break;
            }
            int sx3 = int.Parse( s[inCursor+3].ToString());
            result[outCursor++] = (byte) ((sx2 << 6 | sx3) & inMask);
        }
        return result;
    }
    
}
