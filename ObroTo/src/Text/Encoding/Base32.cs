/*
 * Converts bytes to base-32 text, five bits per character, and offers character lookups, a
 * decoded-size bound and a validity check, all using the Base32Characters table.
 */
using System;

namespace ObroTo.Text.Encoding
{
  public class Base32
  {
    
    public const string Base32Characters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    public static string Encode(byte[] source, int sourceOffset, int sourceSize) 
    {
      string retVal = ""; 
      byte digit = 0; 
      byte current_character = 0; 
      byte mask = 0; 
      byte next_character = 0; 
      byte bitsRead = 0; 
      int i;
      // sourceSize bytes are read, starting at sourceOffset.
      for (i = sourceOffset; i < sourceOffset + sourceSize; i++) 
      { 
        current_character = source[i]; 
        // next_character keeps leftover bits at its top and bitsRead counts them; each pass emits
        // one digit from the top five bits, and the loop repeats while five or more bits remain.
        do 
        { 
          digit = next_character; 
          if (bitsRead < 5) 
          {
            mask = (byte)(current_character >> bitsRead); 
            digit |= mask; 
            next_character = (byte)(current_character << (5 - bitsRead)); 
            bitsRead = (byte)(8 - (5 - bitsRead)); 
          } 
          else 
          {
            bitsRead -= 5; 
            digit |= next_character; 
            next_character = (byte)(next_character << 5); 
          } 
          digit = (byte)(digit >> 3); 
          retVal += ByteToBase32(digit); 
          // At the last byte, fewer than five leftover bits are topped up with ones to form a
          // final digit; e.g. one byte 0xFF leaves 3 bits, pad is 0x1F, giving two digits of 31.
          if ((i == (sourceOffset + sourceSize - 1)) && (bitsRead > 0) && (bitsRead < 5)) 
          { 
            byte pad = 0xFF; 
            pad = (byte)(pad >> bitsRead); 
            next_character |= pad; 
            bitsRead = 5; 
          } 
        } 
        while (bitsRead >= 5); 
      } 
      return retVal;
    }

    public static char ByteToBase32(byte val)
    {
      char retVal = '\0';
      if (val < 32) 
        retVal = Base32Characters[val];
      return retVal;
    }
    
    public static byte Base32ToByte(char base32char)
    {
      // Returns 0xFF for characters outside the table; the lookup is case-sensitive, unlike
      // IsValidBase32.
      byte retVal = 0xFF;
      int index = Base32Characters.IndexOf(base32char);
      if (index >= 0)
        retVal = (byte)index;
      return retVal;
    }
    
    public static int GetMaximalDecodedSize(int sourceSize)
    {
      // Rounds down: 8 characters give 5 bytes, 3 give 1.
      return (sourceSize*5)/8;
    }
    
    public static bool IsValidBase32(string toValidate) 
    {
      bool retVal = false;
      
      if ((toValidate != null) && (toValidate != String.Empty)) 
      {
        retVal = true;
        foreach (char candidate in toValidate) 
        { 
          if (Base32Characters.IndexOf(Char.ToUpper(candidate)) < 0) 
          { 
            retVal = false; 
            break; 
          } 
        } 
      }
      return retVal;
    }
  }
}
