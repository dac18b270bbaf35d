/*
 * Describes one letter of a level layout: its character, its index within its word and its grid
 * cell. A public parameterless constructor and read-write properties let XmlSerializer fill it.
 * DrawAleatoryMap uses PositionInWord and PositionInMap, while DrawConcursoMap uses CharLetter.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace LevelsStructure {
	public class Letter {
		private char letter;
		private int positionInWord;
		private MyVector2 positionInMap;
		
		public Letter() {
		}
		public Letter(char letter, int positionInWord, MyVector2 positionInMap) {
			this.letter = letter;
			this.positionInMap = positionInMap;
			this.positionInWord = positionInWord;
		}
		
		public char CharLetter {
			get {
				return letter;
			}
			set { 
				letter = value;
			}
		}
		
		public int PositionInWord {
			get {
				return positionInWord;
			}
			set { 
				positionInWord = value;	
			}
		}
	
		public MyVector2 PositionInMap {
			get {
				return positionInMap;
			}
			set {
				positionInMap = value;
			}
		}
	}
}
