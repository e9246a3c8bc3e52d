using System;
using System.IO;
using System.Collections;

namespace ObroTo.Xml
{
	/// <summary>
	/// Exception that is thrown when a CloseTag is called and there is no tag to close
	/// </summary>
	public class DalraNixWriterCloseTagException : Exception
	{
		/// <summary>
		/// Zero means CloseTag was called with no tag open. A positive count means the writer was
		/// disposed with that many tags still open.
		/// </summary>
		private int StackSize = 0;

		public DalraNixWriterCloseTagException(int Count)
		{
			StackSize = Count;
		}

		
		public DalraNixWriterCloseTagException()
		{
			StackSize = 0;
		}

		public override string Message 
		{
			get
			{
				if(StackSize==0)
					return "DalraNixWriter.CloseTag was called when no tag was open";
				else
					return String.Format("DalraNixWriter was disposed with {0} tags unclosed", StackSize);
			}
		}
	}


	/// <summary>
	/// this class is used to stream xml elements to the storage medium 
	/// in a much simpler way then the more generic XmlDocument
	/// </summary>
	public class DalraNixWriter : IDisposable
	{
		public DalraNixWriter(string FileName) : this(FileName, "xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\" ")
		{
		}

		protected StreamWriter mStreamWriter = null;

		protected Stack mTagsStack = new Stack();

		// write to a file
		public DalraNixWriter(string FileName, string Header)
		{
			// File.CreateText overwrites any existing file and writes UTF-8.
			mStreamWriter = File.CreateText(FileName);
			// A null or empty header skips the '<?...?>' line entirely.
			if(Header != null && Header != "")
				mStreamWriter.WriteLine("<?" + Header + "?>");
		}

		public DalraNixWriter(Stream StorageStream) : this(StorageStream, "xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"no\" ")
		{

		}

		public DalraNixWriter(Stream StorageStream, string Header)
		{
			// The writer owns the stream from here on. Dispose closes it along with the writer.
			mStreamWriter = new StreamWriter(StorageStream);
			if(Header != null && Header != "")
				mStreamWriter.WriteLine("<?" + Header + "?>");
		}

		// write an empty node <blah />
		public void WriteEmptyNode(string Name)
		{
			LeftPad();
			mStreamWriter.WriteLine("<{0} />", Name);
		}

		// write an empty node <blah attr="value" />
		public void WriteEmptyNode(string Name, DalraNixAttribute Attribute)
		{
			LeftPad();
			mStreamWriter.WriteLine("<{0} {1} />", Name, Attribute.ToString());
		}

		// write an empty node <blah attr="value" attr2="value" />
		public void WriteEmptyNode(string Name, DalraNixAttribute Attribute1, DalraNixAttribute Attribute2)
		{
			LeftPad();
			mStreamWriter.WriteLine("<{0} {1} {2} />", Name, Attribute1.ToString(), Attribute2.ToString());
		}

		// write an empty node <blah attr="value" attr2="value"  attr3="value"  />
		public void WriteEmptyNode(string Name, DalraNixAttribute Attribute1, DalraNixAttribute Attribute2, DalraNixAttribute Attribute3)
		{
			LeftPad();
			mStreamWriter.WriteLine("<{0} {1} {2} {3} />", Name, Attribute1.ToString(), Attribute2.ToString(), Attribute3.ToString());
		}

		// write an empty node <blah attr="value" ... attr="value" />
		public void WriteEmptyNode(string Name, DalraNixAttribute[] Attributes)
		{
			LeftPad();
			// WriteLine here puts the attributes on the following line, unindented.
			mStreamWriter.WriteLine("<" + Name + " ");
			foreach(DalraNixAttribute Attribute in Attributes)
			{
				mStreamWriter.Write(Attribute.ToString() + " ");
			}
			mStreamWriter.WriteLine("/>");
		}

		// write an open tag <blah>
		public void OpenTag(string Name)
		{
			OpenTag(Name, true);
		}

		// write an open tag <blah> and loose the next line break from the call of WriteLine
		public void OpenTag(string Name, bool AddLineBreak)
		{
			LeftPad();
			// Padding happens before the push, so the open tag is indented at its parent's depth.
			mTagsStack.Push(Name);
			mStreamWriter.Write("<{0}>", Name);
			// Pass false to keep the value on the same line as the tag. The matching CloseTag
			// should then also be called with Pad false.
			if(AddLineBreak)
				mStreamWriter.WriteLine();
		}

		// write an open tag <blah attr="value"> and loose the next line break from the call of WriteLine
		public void OpenTag(string Name, bool AddLineBreak,  DalraNixAttribute Attribute)
		{
			LeftPad();
			mTagsStack.Push(Name);
			mStreamWriter.Write("<{0} {1}>", Name, Attribute.ToString());
			if(AddLineBreak)
				mStreamWriter.WriteLine();
		}

		// write an open tag <blah attr="value" attr2="value"> and loose the next line break from the call of WriteLine
		public void OpenTag(string Name, bool AddLineBreak, DalraNixAttribute Attribute1, DalraNixAttribute Attribute2)
		{
			LeftPad();
			mTagsStack.Push(Name);
			mStreamWriter.Write("<{0} {1} {2}>", Name, Attribute1.ToString(), Attribute2.ToString());
			if(AddLineBreak)
				mStreamWriter.WriteLine();
		}

		// write an open tag <blah attr="value" attr2="value"  attr3="value" > and loose the next line break from the call of WriteLine
		public void OpenTag(string Name, bool AddLineBreak, DalraNixAttribute Attribute1, DalraNixAttribute Attribute2, DalraNixAttribute Attribute3)
		{
			LeftPad();
			mTagsStack.Push(Name);
			mStreamWriter.Write("<{0} {1} {2} {3}>", Name, Attribute1.ToString(), Attribute2.ToString(), Attribute3.ToString());
			if(AddLineBreak)
				mStreamWriter.WriteLine();
		}

		// write an open tag <blah attr="value" ... attr="value"> and loose the next line break from the call of WriteLine
		public void OpenTag(string Name, bool AddLineBreak, params DalraNixAttribute[] Attributes)
		{
			LeftPad();
			mTagsStack.Push(Name);
			mStreamWriter.Write("<" + Name + " ");
			foreach(DalraNixAttribute Attribute in Attributes)
			{
				mStreamWriter.Write(Attribute.ToString() + " ");
			}
			mStreamWriter.Write(">");
			if(AddLineBreak)
				mStreamWriter.WriteLine();
		}


		protected void LeftPad()
		{
			// Two spaces per open tag. At depth 3, for example, each line starts with 6 spaces.
			for(int Index = 0; Index < mTagsStack.Count; Index ++)
			{
				mStreamWriter.Write("  ");
			}
		}


		// close the last unclosed tag. an exception is raised when there is no opened tag
		public void CloseTag()
		{
			CloseTag(true);
		}

		// close the last unclosed tag. an exception is raised when there is no opened tag
		// the closing tag is left padded only when Pad is set
		public void CloseTag(bool Pad)
		{
			CloseTag(Pad, "");
		}

		// close the last unclosed tag. an exception is raised when there is no opened tag
		// or when the name of the closing tag isnt the name we expected to close
		public void CloseTag(string CloseValue)
		{
			CloseTag(true, CloseValue);
		}

		// close the last unclosed tag. an exception is raised when there is no opened tag
		// or when the name of the closing tag isnt the name we expected to close
		public void CloseTag(bool Pad, string CloseValue)
		{
			// Checking first raises the library's own exception instead of Stack's
			// InvalidOperationException.
			if(mTagsStack.Count == 0) // prevent popping an empty stack later
				throw new DalraNixWriterCloseTagException();
			// The tag is popped even when the name check below throws, so the stack stays one
			// shorter after that exception.
			string TagName = mTagsStack.Pop() as string;
			// An empty CloseValue skips the name check.
			if(CloseValue != "" && CloseValue != TagName)
			{
				throw new Exception("While closing tag : " + TagName + " We excepted tag : " + CloseValue);
			}
			// The pad is written after the pop, so the close tag lines up with its open tag.
			if(Pad)
				LeftPad();
			mStreamWriter.WriteLine("</{0}>", TagName);
		}

		public void WriteValue(string Value)
		{
			// Written raw with no escaping and no padding.
			mStreamWriter.Write(Value);
		}

		public void WriteValue(int Value)
		{
			WriteValue(Value.ToString());
		}

		public void WriteValue(bool Value)
		{
			if(Value)
				WriteValue("True");
			else	
				WriteValue("False");
		}

		public void WriteValue(float Value)
		{
			WriteValue(Value.ToString());
		}

		public void WriteValue(double Value)
		{
			// The fixed pattern always gives 12 decimals, so 1.5 becomes 1.500000000000. Float and
			// other numbers use the current culture's default format.
			WriteValue(Value.ToString("0.000000000000"));
		}

		public void WriteValue(byte Value)
		{
			WriteValue(Value.ToString());
		}

		public void WriteValue(System.Enum Value)
		{
			 WriteValue(Value.ToString()); 
		}

		/// <summary>
		/// A negative Value passes this check and then fails on the array index.
		/// </summary>
		public void WriteLookUpValue(int Value, string[] Values)
		{
			if(Value < Values.Length)
				WriteValue(Values[Value]);
			else
				throw new ArgumentOutOfRangeException();
		}

		public void WriteLookUpValue(System.Enum Value, string[] Values)
		{
			int Index = Convert.ToInt32(Value);
			WriteLookUpValue(Index, Values);
		}

		// write a comment
		public void WriteComment(string Comment)
		{
			LeftPad();
			mStreamWriter.Write("<!--");
			mStreamWriter.Write(Comment);
			mStreamWriter.WriteLine("-->");
		}

		// write a node
		public void WriteNode(string Name, string Value)
		{
			// An empty string becomes a self-closing node. Null does not equal "", so it goes to
			// the open/close branch.
			if(Value == "")
				WriteEmptyNode(Name);
			else
			{
				// The tag stays unbroken and the close tag unpadded, so the node is written on one
				// line as <Name>value</Name>.
				OpenTag(Name, false);
				WriteValue(Value);
				CloseTag(false);
			}
		}

		// write a node
		public void WriteNode(string Name, int Value)
		{
			WriteNode(Name, Value.ToString());
		}

		// write a node
		public void WriteNode(string Name, uint Value)
		{
			WriteNode(Name, Value.ToString());
		}

		// write a node
		public void WriteNode(string Name, short Value)
		{
			WriteNode(Name, Value.ToString());
		}

		// write a node
		public void WriteNode(string Name, byte Value)
		{
			WriteNode(Name, Value.ToString());
		}

		// write a node
		public void WriteNode(string Name, double Value)
		{
			WriteNode(Name, Value.ToString("0.000000000000"));
		}

		// write a node
		public void WriteNode(string Name, bool Value)
		{
			// Lowercase here, while WriteValue(bool) writes "True"/"False".
			if(Value)
				WriteNode(Name, "true");
			else
				WriteNode(Name, "false");
		}


		public void Dispose()
		{
			// The stream is closed before the open-tag check, so the output is released even when
			// the exception below is thrown.
			if(mStreamWriter != null)
			{
				mStreamWriter.Close();
				mStreamWriter = null;
			}
			if(mTagsStack.Count > 0)
			{
				throw new DalraNixWriterCloseTagException(mTagsStack.Count);
			}
		}
	}
}
