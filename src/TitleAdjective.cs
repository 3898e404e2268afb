/*
 * Holds a positive (index 0) and negative (index 1) title adjective, defaulting to Happy and Sad;
 * the raw constructor splits text on "|", so "A|B" gives A and B.
 */
using UnityEngine;

public class TitleAdjective {
    string[] _adjectives = {"Happy","Sad"};
    
    public string getPositiveAdjective {
        get {return _adjectives[0];}
    }
    
    public string getNegativeAdjective {
        get {return _adjectives[1];}
    }
    
    public TitleAdjective(string raw) {
        _adjectives = CSVHelper.GetStringArrayBy(raw,"|");
    }
    
    public TitleAdjective(string postive, string negative) {
        _adjectives[0] = postive;
        _adjectives[1] = negative;
    }
    
    public TitleAdjective() {
    }
}
