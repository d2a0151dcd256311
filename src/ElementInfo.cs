/// <summary>
/// Lesson data that the host sends as JSON and LitJson fills. Strings start as "" and arrays as
/// empty, so that a field the host leaves out reads as empty.
/// </summary>
public class ElementInfo
{
    public string type = "";
    public string script = "";
    public string drawingboard = "";
    public string drawingboardtop = "";
    public int elementid;
    public int drawtype;
    public AnswerInfo answer = new AnswerInfo();
    public QuestionInfo[] questions = new QuestionInfo[0];
}

/// <summary>Durations and blocks are in milliseconds.</summary>
public class AnswerInfo
{
    public int answer;
    public int rightduration;
    public int wrongduration;
    public int rightblock;
    public int doneblock;
    public int doneduration;
    public string righturl = "";
    public string rightsound = "";
    public string wrongurl = "";
    public string wrongsound = "";
    public string doneurl = "";
    public string donesound = "";
    public string name = "";
    public PointInfo[] points = new PointInfo[0];
    public QuestionInfo[] selectpoint = new QuestionInfo[0];
}

/// <summary>A target or step; its point x/y are fractions of the canvas, y from the bottom.</summary>
public class PointInfo
{
    public int elementid;
    public string action = "";
    public string clickeffect = "";
    public string hueShift = "";
    public string rawedge = "";
    public string sound = "";
    public string drawresulturl = "";
    public PointXY[] point = new PointXY[0];
    public change_id_url[] changeidurls = new change_id_url[0];
}

public class PointXY
{
    public string x = "";
    public string y = "";
}

public class change_id_url
{
    public int element_id;
    public string url = "";
}

/// <summary>left/top are the centre and width/height the size, as fractions of the canvas, top from the top.</summary>
public class QuestionInfo
{
    public int elementid;
    public int headdir = 1;
    public int rotate;
    public string image = "";
    public string selectgif = "";
    public string backimage = "";
    public string action = "";
    public string clickeffect = "";
    public string sound = "";
    public string processid = "";
    public double left;
    public double top;
    public double width;
    public double height;
    public change_id_url[] changeidurls = new change_id_url[0];
}
