using System.Collections.Generic;

/// <summary>
/// All dramas parsed from Configs/dramas.
/// </summary>
public class DramaListVO
{
    public List<DramaVO> Dramas;
    public int DramaCount;
}
