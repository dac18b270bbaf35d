/*
 * Serializable data holders for level content: a LevelSet pairs a LevelsType with an array of
 * Level objects. Each Level holds stone positions, Word entries (each an array of Letter), a
 * separate Letter array, a hint string and a position. Every field is reached through plain
 * get/set properties with no checks, so a Level or LevelSet built with the parameterless
 * constructor has null arrays until they are assigned.
 */
using UnityEngine;
using System;

namespace LevelsStructure
{
    [Serializable]
    public class Level
    {
        MyVector2[] stones;
        Word[] words;
        Letter[] letters;
        string hints;
        
        MyVector2 position;

        public Level() {

        }

        /// <summary>
        /// The arrays are stored as the same references the caller passed in, so later edits to
        /// those arrays show through this Level.
        /// </summary>
        public Level(MyVector2[] rocas, Letter[] letras, Word[] palabras, string hints, MyVector2 position) {
            stones = rocas;
            letters = letras;
            words = palabras;
            this.hints = hints;
            this.position = position;
        }

        public MyVector2[] Stones {
            set { stones = value; }
            get { return stones; }
        }

        public Word[] Words {
            set { words = value; }
            get { return words; }
        }

        public Letter[] Letters {
            set { letters = value; }
            get { return letters; }
        }

        public MyVector2 Position {
            set { position = value; }
            get { return position; }
        }

        public string Hints {
            set { hints = value; }
            get { return hints; }
        }
    }

    [Serializable]
    public class LevelSet { 
        LevelsType levelType;
        Level[] levels;

        public LevelSet() { 
        }

        public LevelSet(LevelsType levelType, Level[] levels) { 
            this.levelType = levelType;
            this.levels = levels;
        }

        public LevelsType LevelType { 
            set { levelType = value; }
            get { return levelType; }
        }

        public Level[] Levels {
            set { levels = value; }
            get { return levels; }
        }
    }
    
    [Serializable]
    public class Word
    {
        /// <summary>
        /// Word exposes its letters as a public field, while Level and LevelSet keep theirs private
        /// behind properties.
        /// </summary>
        public Letter[] letters;
        
        public Word() { 
        
        }
        
        public Word(Letter[] letters)
        {
            this.letters = letters;
        }
    }
}
