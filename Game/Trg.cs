/// <summary>
/// Serializable record of four ints; the constructor sets mny and n to 0, tp to -1 and f to 249.
/// </summary>
[System.Serializable]
public class Trg
{
    public int mny;
    public int tp;
    public int n;
    public int f;
    
    public Trg(){
        mny = n = 0;
        tp = -1;
        f = 249;
    }
}
