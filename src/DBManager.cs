/*
 * Checks words against a dictionary stored as text resources in three levels. Start loads a root
 * list of "word file" lines and, for each line, that file's index lines, also of the form "word
 * file". existsWord takes the first root entry not below the word, then the first index entry not
 * below it. It then loads that response file and scans its lines for an exact match. This relies
 * on entries at each level being sorted under comparar.
 */
using UnityEngine;
using System.Collections;

public class DBManager : MonoBehaviour
{

    /// <summary>
    /// rootWords[i] and rootFiles[i] come from the same root line and stay in step.
    /// </summary>
    ArrayList rootWords;
    ArrayList rootFiles;
    /// <summary>
    /// Maps an index file name to its lines, split on '\n'.
    /// </summary>
    Hashtable indexFiles;
    ArrayList palabras;

    // Use this for initialization
    void Start()
    {
        TextAsset rootData = (TextAsset)Resources.Load("Dictionaries/0root", typeof(TextAsset));
        string[] rootLines = rootData.text.Split(new string[1]{"\n"}, System.StringSplitOptions.None);
        
        rootWords = new ArrayList();
        rootFiles = new ArrayList();
        indexFiles = new Hashtable();
        
        foreach(string rootLine in rootLines)
        {
            // Every root line, including the last, must contain a space, since tmp1[1] is read
            // unconditionally.
            string[] tmp1 = rootLine.Split(new string[1]{" "}, System.StringSplitOptions.None);
            rootWords.Add(tmp1[0]);
            rootFiles.Add(tmp1[1]);
            
            
            TextAsset indexData = (TextAsset)Resources.Load("Dictionaries/"+tmp1[1], typeof(TextAsset));
            indexFiles.Add(tmp1[1], indexData.text.Split(new string[1]{"\n"}, System.StringSplitOptions.None));
        }
        
        Debug.Log("niño = "+existsWord("niño"));
        Debug.Log("Result: "+comparar("aram", "aram"));
    }
    
    /// <summary>
    /// Compares character codes, counting a missing character in s2 as 0, and returns 1, -1 or 0.
    /// "ab" vs "abc" gives -1, and "b" vs "abc" gives 1.
    /// </summary>
    public int comparar(string s1, string s2)
    {
        for (int i=0; i<s1.Length; i++)
        {
            int c1 = (int)s1[i];
            int c2 = 0;
            if (i < s2.Length) c2 = (int)s2[i];
            if (c1 > c2) return 1;
            if (c1 < c2) return -1;
        }
        if (s2.Length > s1.Length) return -1;
        return 0;
    }
    
    // Busca si existe la palabra en el diccionario
    public bool existsWord(string word)
    {   
        // Words shorter than three characters are always rejected.
        if (word.Length < 3)
        {
            return false;
        }

        word = word.ToLower();
        
        for (int i=0; i<rootWords.Count; i++)
        {
            int cmp = comparar(word, (string)rootWords[i]);

            // The first root entry not smaller than the word picks the index file; a word above
            // every root returns false.
            if (cmp <= 0)
            {
                string[] indexContent = (string[])indexFiles[rootFiles[i]];
                for (int j=0; j<indexContent.Length; j++)
                {
                    string[] tmp = indexContent[j].Split(new string[1]{" "}, System.StringSplitOptions.None);
                    string firstWord = tmp[0];
                    string rtaFile = tmp[1];
                    
                    cmp = comparar(word, firstWord.ToLower());
                    if (cmp <= 0)
                    {
                        TextAsset responseData = (TextAsset)Resources.Load("Dictionaries/"+rtaFile);
                        string[] responseContent = responseData.text.Split(new string[1]{"\n"}, System.StringSplitOptions.None);
                        
                        foreach(string res in responseContent)
                        {
                            // Only exact equality counts, and the scan stops at the first matching
                            // line.
                            if (comparar(word, res.ToLower()) == 0)
                            {
                                return true;
                            }
                        }
                        // Only one response file is searched, so a word absent from it is false
                        // even if later files exist.
                        return false;
                        
                    }
                }
                
                return false;
            }
        }
        
        return false;
    }
    // Update is called once per frame
    void Update()
    {

    }
}
