// An NPC's data asset: its id picks what talking to it opens; TalkingContent holds its lines.
using UnityEngine;

public class NpcData : BaseData
{
    public string[] TalkingContent;
}
