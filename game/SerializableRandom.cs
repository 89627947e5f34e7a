using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;


//** Simple serializable random
[Serializable]
[System.Runtime.InteropServices.ComVisible(true)]
public class SerializableRandom : IXmlSerializable {

  // Private Constants 
  private const int MBIG = Int32.MaxValue;
  private const int MSEED = 161803398;
  private const int MZ = 0;
  // Private Instance Fields
  private int inext;
  private int inextp;
  private int[] SeedArray = new int[56];
  
  public SerializableRandom() : this(Environment.TickCount) {}
  
  public SerializableRandom(int Seed) {
    int ii;
    int mj, mk;

    //Initialize our Seed array.
    //This algorithm comes from Numerical Recipes in C (2nd Ed.)
    mj = MSEED - Math.Abs(Seed);
    SeedArray[55] = mj;
    mk = 1;
    for (int i = 1; i < 55; i++) {  //Apparently the range [1..55] is special (Knuth) and so we're wasting the 0'th position.
      ii = (21 * i) % 55;
      SeedArray[ii] = mk;
      mk = mj - mk;
      if (mk < 0) mk += MBIG;
      mj = SeedArray[ii];
    }
    for (int k = 1; k < 5; k++) {
      for (int i = 1; i < 56; i++) {
        SeedArray[i] -= SeedArray[1 + (i + 30) % 55];
        if (SeedArray[i] < 0) SeedArray[i] += MBIG;
      }
    }
    inext = 0;
    inextp = 21;
  }
  
  //
  //	Package Private Methods
  // 

  /*====================================Sample====================================
  **Action: Return a new random number [0..1) and reSeed the Seed array.
  **Returns: A double [0..1)
  **Arguments: None
  **Exceptions: None
  ==============================================================================*/
  protected virtual double Sample() {
    return (InternalSample() * (1.0/MBIG));
  }
  
  private int InternalSample() {
    int retVal;
    int locINext = inext;
    int locINextp = inextp;

    if (++locINext >=56) locINext=1;
    if (++locINextp >= 56) locINextp = 1;

    retVal = SeedArray[locINext]-SeedArray[locINextp];

    if (retVal < 0) retVal += MBIG;

    SeedArray[locINext]=retVal;

    inext = locINext;
    inextp = locINextp;

    return retVal;
  }
  
  //
  //	Public Instance Methods
  // 
  // Returns a non-negative random integer.
  public virtual int Next() {
      return InternalSample();
  }
    
  private double GetSampleForLargeRange() {
      // The distribution of double value returned by Sample 
      // is not distributed well enough for a large range.
      // If we use Sample for a range [Int32.MinValue..Int32.MaxValue)
      // We will end up getting even numbers only.
      
      int result = InternalSample();
      // Note we can't use addition here. The distribution will be bad if we do that.
      bool negative = (InternalSample() % 2 == 0) ? true : false;  // decide the sign based on second sample
      if (negative) {
          result = -result;
      }
      double d = result;
      d += (Int32.MaxValue - 1); // get a number in range [0 .. 2 * Int32MaxValue - 1)
      d /= 2 * (uint)Int32.MaxValue - 1;
      return d;
  }

  //Returns a random number in the range [minValue..maxValue)   
  public virtual int Next(int minValue, int maxValue) {
    if (minValue>maxValue) {
      throw new ArgumentOutOfRangeException("minValue", string.Format(("Argument_MinMaxValue:{0},{1}"), "minValue", "maxValue"));
    }
    long range = (long)maxValue-minValue;
    if( range <= (long)Int32.MaxValue) {
        return ((int)(Sample() * range) + minValue);
    }
    else {
        return (int)((long)(GetSampleForLargeRange() * range) + minValue);
    }

  }
  
  //Returns a random number in the range [0..maxValue)
  public virtual int Next(int maxValue) {
    if (maxValue<0) {
      throw new ArgumentOutOfRangeException("maxValue", string.Format(("ArgumentOutOfRange_MustBePositive:{0}"), "maxValue"));
    }
    return (int)(Sample()*maxValue);
  }
  
  //Returns a random number between 0.0 and 1.0.
  public virtual double NextDouble() {
    return Sample();
  }
    
  //Fills the array of bytes with random numbers.  
  public virtual void NextBytes(byte[] buffer) {
    if (buffer==null) throw new ArgumentNullException("buffer");
    for (int i=0; i<buffer.Length; i++) {
      buffer[i]=(byte)(InternalSample()%(Byte.MaxValue+1));
    }
  }

  //complement methods
  public void ReadXml(XmlReader reader) {
    inext = int.Parse(reader.GetAttribute("inext"));
    inextp = int.Parse(reader.GetAttribute("inextp"));
    string[] arr = reader.GetAttribute("SeedArray").Split(',');
    for (int i = 0; i < arr.Length; i++) {
      SeedArray[i] = int.Parse(arr[i]);
    }
    reader.Skip();
  }

  public void WriteXml(XmlWriter writer) {
    string str = string.Empty;
    foreach (var n in SeedArray) {
      str += (str == string.Empty ? string.Empty : ",") + n;
    }
    writer.WriteAttributeString("inext", string.Empty + inext);
    writer.WriteAttributeString("inextp", string.Empty + inextp);
    writer.WriteAttributeString("SeedArray", str);
  }

  public XmlSchema GetSchema() {
    return null;
  }
}
