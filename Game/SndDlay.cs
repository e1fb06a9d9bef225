/// <summary>
/// Pairs an int with a float; the parameterless constructor gives -1 and 0.
/// </summary>
[System.Serializable]
public class SndDlay
{
    public int a;
    public float d;
    
    public SndDlay(){
        a = -1;
        d = 0;
    }
    
    public SndDlay(int a_,float d_){
        a = a_;
        d = d_;
    }
}
