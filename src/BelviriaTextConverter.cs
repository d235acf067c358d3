/*
 * Parses a custom markup where a span opens with [col=#xxxxxxxx] and closes with [-]. Each pass
 * builds two strings: one with the tags removed, and one with each tag replaced by a rich-text
 * <color=...> or </color> tag. Every tag found is also appended to elemens. isIndexIterating
 * tracks whether a span is open: only an opening tag is recognised while closed and only [-] while
 * open. Any other bracket is copied as plain text.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class BelviriaTextConverter {

    private const string COLOR_FORMAT = "<color=#ffffffff>";
    private const string COLOR_END_FORMAT = "</color>";
    public const string TEXT_COLOR   = "[col=#ffffffff]";
    public const string TEXT_BOLD    = "[b]";
    public const string TEXT_UNDERLINE  = "[u]";
    public const string ENDING        = "[-]";

    public string originalString;

    public StringBuilder strippedString;
    public StringBuilder finalStringWithElemen;

    /// <summary>
    /// Never cleared, so each SetOriginalText call appends to the entries from earlier calls.
    /// </summary>
    public List<ElemenContent> elemens = new List<ElemenContent>();

    public void SetOriginalText(string text){
        originalString = text;

        int length = text.Length;
        bool isIndexIterating = false;
        strippedString = new StringBuilder();
        finalStringWithElemen = new StringBuilder();

        for (int i = 0; i < length; i++) {
            char c = originalString[i];

            bool isCustomTag = false;
            if(c == '['){
                if(!isIndexIterating){
                    // An opening tag must be exactly TEXT_COLOR.Length (15) characters, one '#'
                    // plus eight hex digits, and this check makes sure that many characters remain
                    // before reading them.
                    if(i + TEXT_COLOR.Length <= length && originalString[i+1] == 'c' && originalString[i+2] == 'o' && originalString[i+3] == 'l') {    // Strip [col]
                        isIndexIterating = true;
                        isCustomTag = true;

                        StringBuilder val = new StringBuilder();

                        int startIndex  = TEXT_COLOR.Length;
                        for (int j = 0; j < startIndex; j++) {
                            val.Append(originalString[i+j]);
                        }
                        
                        // Moves i onto the tag's last character so the loop's i++ resumes right
                        // after it; a tag at index 0 records valIndex 14.
                        i += startIndex-1;

                        var elemenVal   = new ElemenContent();
                        elemenVal.valIndex            = i;
                        elemenVal.lengthFromIndex     = startIndex;

                        var splitText   = val.ToString().Split('=');
                        // Example: "[col=#ff0000ff]" splits on '=' into "#ff0000ff]", and dropping
                        // the trailing ']' gives "<color=#ff0000ff>".
                        var colorVal    = splitText[1].Substring(0,(splitText[1].Length-1));
                       
                        var finalVal    = "<color="+ colorVal + ">";

                        elemenVal.elemenVal        = finalVal;
                        finalStringWithElemen.Append(finalVal);
                        
                        elemens.Add(elemenVal);
                    }
                } else {
                    // Only checked while a span is open, so a [-] with no opening tag stays in
                    // both outputs as text.
                    if(i + ENDING.Length <= length && originalString[i+1] == '-' && originalString[i+2] == ']') {
                        isIndexIterating = false;
                        isCustomTag = true;

                        StringBuilder val = new StringBuilder();

                        int startIndex = ENDING.Length;
                        for (int j = 0; j < startIndex; j++) {
                            val.Append(originalString[i+j]);
                        }

                        i += startIndex-1;

                        var elemenVal                   = new ElemenContent();
                        elemenVal.valIndex              = i;
                        elemenVal.lengthFromIndex       = startIndex;
                        elemenVal.elemenVal             = COLOR_END_FORMAT;
                        finalStringWithElemen.Append(COLOR_END_FORMAT);

                        elemens.Add(elemenVal);
                    }
                }
            }

            // Every character not used by a tag goes to both builders, so "[col=#ff0000ff]Hi[-]"
            // yields "Hi" and "<color=#ff0000ff>Hi</color>".
            if(!isCustomTag){
                strippedString.Append(c);
                finalStringWithElemen.Append(c);
            }   
        }        
    }

    public string GetStrippedText(){
        return strippedString.ToString();
    }

    public string GetFinalTextWithElemen(){
        return finalStringWithElemen.ToString();
    }

    // Nested Class
    public struct ElemenContent {
        public string elemenVal;
        public int valIndex;
        public int lengthFromIndex;
    }
}
