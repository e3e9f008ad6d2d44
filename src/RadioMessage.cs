/*
 * Holds a radio message as text sections and plays it out one step per Next call, through
 * callbacks that SetCallbacks must set first. Each call prints one character or tag, requests a
 * wait, or ends a section with a wait and a clear. DoneCallback fires after the last section.
 * Playback position and style toggles live on the asset, so everything using it shares them.
 */
using UnityEngine;

[System.Serializable]
public class RadioMessageSection
{
    [SerializeField]
    private string text;
    
    [SerializeField]
    private float waitTime = 3.0f;

    public string Text { get => text; }
    public float WaitTime { get => waitTime; }
}

[CreateAssetMenu(fileName = "Radio Message", menuName = "ScriptableObjects/Radio Message", order = 1)]
public class RadioMessage : ScriptableObject
{
    [SerializeField]
    private RadioMessageSection[] sections;
    public delegate void Wait(float time);
    public delegate void Print(string s);
    public delegate void Clear();
    Wait WaitCallback;
    Print PrintCallback;
    Clear ClearCallback;
    Clear DoneCallback;

    int curSection = 0;
    int curChar = 0;

    string waitText;
    bool readingWaitTime = false;

    bool bold, italic, underlined;

    public void SetCallbacks(Wait waitCallback, Print printCallback, Clear clearCallback, Clear doneCallback)
    {
        WaitCallback = waitCallback;
        PrintCallback = printCallback;
        ClearCallback = clearCallback;
        DoneCallback = doneCallback;
    }

    public void Next()
    {
        // Rewinds before reporting done, so the next call to Next starts again from the first
        // section.
        if (sections.Length <= curSection)
        {
            curSection = 0;
            curChar = 0;
            DoneCallback();
            return;
        }

        // A section reading "Hi" takes three calls: H, then i, then the wait, clear and move to
        // the next section.
        if (sections[curSection].Text.Length <= curChar)
        {
            WaitCallback(sections[curSection].WaitTime);
            ClearCallback();
            curSection++;
            curChar = 0;
        }
        else if (sections[curSection].Text[curChar] == '\\')
        {
            // A backslash prints nothing and pauses 0.1 seconds. The character after it goes
            // through the normal checks on the next call.
            curChar++;
            WaitCallback(0.1f);
        }
        else if (sections[curSection].Text[curChar] == '[')
        {
            waitText = "";
            readingWaitTime = true;
            curChar++;
        }
        else if (sections[curSection].Text[curChar] == ']')
        {
            readingWaitTime = false;
            float t;
            // "[1.5]" asks for a 1.5 second wait, and text that does not parse gives no wait.
            // Backslashes and brackets are checked before this branch, so they are never collected
            // as digits.
            if (float.TryParse(waitText, out t))
            {
                WaitCallback(t);
            }
            curChar++;
        }
        else if (readingWaitTime)
        {
            waitText += sections[curSection].Text[curChar];
            curChar++;
        }
        else if (sections[curSection].Text[curChar] == '@' && sections[curSection].Text.Length > curChar + 1)
        {
            curChar++;
            // An @ as the last character is printed as is. After an unknown letter only the @ is
            // consumed, so that letter prints on the next call.
            switch (sections[curSection].Text[curChar])
            {
                case 'b':
                    bold = !bold;
                    curChar++;
                    PrintCallback(bold ? "<b>" : "</b>");
                    break;
                case 'i':
                    italic = !italic;
                    curChar++;
                    PrintCallback(italic ? "<i>" : "</i>");
                    break;
                case 'u':
                    underlined = !underlined;
                    curChar++;
                    PrintCallback(underlined ? "<u>" : "</u>");
                    break;
                case '#':
                    string colorCode = "#";
                    curChar++;
                    // "@#ff0000" sends "<#ff0000>"; if fewer than six characters remain, the code
                    // is shorter.
                    for(int i = 0; i < 6; ++i)
                    {
                        if (curChar >= sections[curSection].Text.Length) break;
                        colorCode += sections[curSection].Text[curChar];
                        curChar++;
                    }
                    PrintCallback("<" + colorCode + ">");
                    break;
                case 'c':
                    curChar++;
                    PrintCallback("</color>");
                    break;

            }
        }
        else
        {
            PrintCallback(sections[curSection].Text[curChar].ToString());
            curChar++;
        }
    }
}
