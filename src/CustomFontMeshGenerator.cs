/*
 * Builds a mesh that draws a fixed text on one line using glyphs from a dynamic OS font, with one
 * textured quad per character placed left to right. Awake creates the font, hooks the global
 * texture-rebuilt event, requests the characters and builds the mesh once. Update keeps requesting
 * the characters every frame. Whenever the font texture is regenerated, the mesh is rebuilt
 * shortly afterwards so that its UVs match the new atlas. The object needs a MeshFilter and a
 * MeshRenderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;     //导入UI程序集  
using TMPro;  //导入官方TMPro的程序集
public class CustomFontMeshGenerator : MonoBehaviour
{
    /// <summary>
    /// Created in Awake and compared by reference in the rebuild callback.
    /// </summary>
    Font font;
    Mesh mesh;

    /// <summary>
    /// Every character, including commas and newlines, becomes its own quad of 4 vertices and 6
    /// indices. The mesh keeps the default 16-bit index format, which caps it at 65535 vertices, so
    /// the text can hold at most 16383 characters.
    /// </summary>
    string str = "Key,Type,Desc,English,Chinese2 same forts can be merged into a new one,Text,,2 same forts can be merged into a new one,拖拽同等级装甲用来合成新的装甲ATK,Text,,ATK,攻击力All fort atk increased by 10,Text,,All fort atk increased by 10%,所有机甲攻击力提高10%All fort atk increased by 110,Text,,All fort atk increased by 110%,所有机甲攻击力提高110%All fort atk increased by 160,Text,,All fort atk increased by 160%,所有机甲攻击力提高160%All fort atk increased by 20,Text,,All fort atk increased by 20%,所有机甲攻击力提高20%All fort atk increased by 225,Text,,All fort atk increased by 225%,所有机甲攻击力提高225%All fort atk increased by 40,Text,,All fort atk increased by 40%,所有机甲攻击力提高40%All fort atk increased by 5,Text,,All fort atk increased by 5%,所有机甲攻击力提高5%All fort atk increased by 500,Text,,All fort atk increased by 500%,所有机甲攻击力提高500%All fort atk increased by 70,Text,,All fort atk increased by 70%,所有机甲攻击力提高70%All fort price reduction 15,Text,,All fort price reduction 15%,所有机甲降价15%All fort price reduction 25,Text,,All fort price reduction 25%,所有机甲降价25%All fort price reduction 35,Text,,All fort price reduction 35%,所有机甲降价35%All fort price reduction 5,Text,,All fort price reduction 5%,所有机甲降价5%All fort price reduction 50,Text,,All fort price reduction 50%,所有机甲降价50%All fort price reduction 55,Text,,All fort price reduction 55%,所有机甲降价55%All fort price reduction 60,Text,,All fort price reduction 60%,所有机甲降价60%All fort price reduction 60[Touch],Text,,All fort price reduction 60%,\"挑战失败是否继续挑战\"\nAll fort price reduction 65,Text,,All fort price reduction 65%,所有机甲降价65%\nAll fort price reduction 65[Touch],Text,,All fort price reduction 65%,是否消耗次数继续挑战\nAll fort price reduction 70,Text,,All fort price reduction 70%,所有机甲降价70%\nAlready owned,Text,,Already owned,已拥有\nAuto Merge In 180s,Text,,<size=130>Auto Merge In 180s!</size>,<size=150>180s内机甲自动合并!</size>\nCANCLE,Text,,Rank downgrade,降低段位\nCHECK IN,Text,,CHECK IN,登录签到\nCOLLECT,Text,,COLLECT,取出\nChallenge Complete,Text,,Challenge Complete,挑战成功\nChallenge Fail  Try again,Text,,Challenge Fail. Try again?,\"挑战失败\n是否继续挑战\"\nCheck In,Text,,Check In,签到\nClick to Purchase,Text,,Click to Purchase,点击购买机甲\nContinue to challenge,Text,,Continue to challenge?,是否消耗次数继续挑战\nCurrent Atk,Text,,Current Atk,当前战力\nDAY1,Text,,DAY1,第一天\nDAY2,Text,,DAY2,第二天\nDAY3,Text,,DAY3,第三天\nDAY4,Text,,DAY4,第四天\nDAY5,Text,,DAY5,第五天\nDAY6,Text,,DAY6,第六天\nDAY7,Text,,DAY7,第七天\nDISCOUNT lv 1,Text,,DISCOUNT（lv.1）,打折卡（lv.1）\nDISCOUNT lv 2,Text,,DISCOUNT（lv.2）,打折卡（lv.2）\nDISCOUNT lv 3,Text,,DISCOUNT（lv.3）,打折卡（lv.3）\nDISCOUNT lv 4,Text,,DISCOUNT（lv.4）,打折卡（lv.4）\nDISCOUNT lv 5,Text,,DISCOUNT（lv.5）,打折卡（lv.5）\nDISCOUNT lv 6,Text,,DISCOUNT（lv.6）,打折卡（lv.6）\nDISCOUNT lv 7,Text,,DISCOUNT（lv.7）,打折卡（lv.7）\nDISCOUNT lv 8,Text,,DISCOUNT（lv.8）,打折卡（lv.8）\nDISCOUNT lv 8[Touch],Text,,DISCOUNT（lv.8）,挑战成功\nDISCOUNT lv 9,Text,,DISCOUNT（lv.9）,打折卡（lv.9）\nDURATION,Text,,DURATION,持续时间\nDestroy the cannon,Text,,Destroy the fort?,确定删除装甲吗？\nDouble,Text,,Double,双倍\nEARNINGS,Text,,EARNINGS,金币获得量\nEariningsX5,Text,,EariningsX5,五倍收益\nEarnings In Four Hours,Text,,Earnings In Four Hours,四小时收益\nEarnings In One Day,Text,,Earnings In One Day,一天收益\nEnough attack  continue to lower the level,Text,,Enough Atk.Continue to lower the level?,战力爆表，是否降低段位？\nFORT,Text,,FORT,机甲\nFREE,Text,,FREE!,免费！\nFortx4,Text,,Fortx4,机甲x4\nFree times,Text,,Free times,免费次数\nGET 2,Text,,GET×2,领取×2\nGET 3,Text,,GET×3,领取×3\nIn 60 Seconds,Text,,EarningsX5 In 60s,60秒内奖励翻五倍\nInsufficient attack power  whether to continue to upgrade,Text,,Insufficient ATK!Whether to continue to upgrade?,战力不足，是否继续升级？\nLUCKY,Text,,LUCKY,幸运转盘\nMove the new fort to the shooting area,Text,,Move the new fort to the shooting area,将装甲放置到射击架上\nNEXT LEAGUE,Text,,NEXT LEAGUE,段位提升\nNO,Text,,NO,取消\nNo More Parking Space,Text,,No More Parking Space,没有多余的空位\nOFFLINE EARNINGS,Text,,OFFLINE EARNINGS,离线奖励\nOTHER,Text,,OTHER,特权\nPIGGY BANK,Text,,PIGGY BANK,存钱罐\nPassed,Text,,Passed,已通关\nRATE,Text,,RATE,射速\nReceived today,Text,,Received today,      今日已领取      \nRecommend Atk,Text,,Recommend Atk,推荐战力\nSECRET EXPLORATION,Text,,SECRET EXPLORATION,密境探索\nSTART,Text,,START,开始玩\nSTRENGTHEN lv 1,Text,,STRENGTHEN（lv.1）,强化卡（lv.1）\nSTRENGTHEN lv 2,Text,,STRENGTHEN（lv.2）,强化卡（lv.2）\nSTRENGTHEN lv 3,Text,,STRENGTHEN（lv.3）,强化卡（lv.3）\nSTRENGTHEN lv 4,Text,,STRENGTHEN（lv.4）,强化卡（lv.4）\nSTRENGTHEN lv 5,Text,,STRENGTHEN（lv.5）,强化卡（lv.5）\nSTRENGTHEN lv 6,Text,,STRENGTHEN（lv.6）,强化卡（lv.6）\nSTRENGTHEN lv 7,Text,,STRENGTHEN（lv.7）,强化卡（lv.7）\nSTRENGTHEN lv 8,Text,,STRENGTHEN（lv.8）,强化卡（lv.8）\nSTRENGTHEN lv 9,Text,,STRENGTHEN（lv.9）,强化卡（lv.9）\nSURE,Text,,Rank upgrade,段位提升\nSee you tomorrow,Text,,See you tomorrow,      欢迎明天再来!     \nShop,Text,,Shop,商店\nSpeed,Text,,Speed,速度\nSpeed 2 In 150 Seconds,Text,,Speedx2 In 150 Seconds!,所有炮台速度翻倍！\nSpeed Up,Text,,Speed Up x2,射击速度x2\nStarx20,Text,,Star x20,星星x20\nSurprise gift,Text,,Surprise gift,星星的馈赠\nTAP TO CLOSE,Text,,TAP TO CLOSE,退出\nUFO BONUS,Text,,UFO BONUS!,不明飞行物的奖励！\nUNLOCKED,Text,,UNLOCKED!,解锁新装甲！\nYES,Text,,YES,确定\nYou Earned,Text,,You Earned,你获得了\nauto merge,Text,,Auto Merge,\"自动\n合成\"\nfont2,Font,,All fort atk increased by 160%,All fort atk increased by 160%\nshop,Text,,shop,商店\nspeed 2,Text,,speedx2,速度x2\nspeedx2,Text,,Speedx2,速度x2\nun,Text,,￥,￥\n";
    void OnFontTextureRebuilt(Font changedFont)
    {
        // Font.textureRebuilt is static and fires for every font, so rebuilds of other fonts are
        // ignored.
        if (changedFont != font) return;
        // The rebuild is deferred to a coroutine rather than done inside the event handler.
        StartCoroutine(DRebuild());
    }
    IEnumerator DRebuild()
    {
        // Real time is used, so the wait still ends when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.02f);
        RebuildMesh();
    }

    void RebuildMesh()
    {
        Debug.Log("RebuildMesh");
        Vector3[] vertices = new Vector3[str.Length * 4];//顶点个数   str.Length个字符，每个字符4个点
        int[] triangles = new int[str.Length * 6];  //构成三角面的顶点个数 str.Length个字符，每个字符2个三角形（由2个顶点对组成成正方形），每个三角形3个点
        Vector2[] uv = new Vector2[str.Length * 4];  //uv个数和顶点数保持一致
        Vector3 cursor = Vector3.zero;
        for (int i = 0; i < str.Length; i++)
        {
            CharacterInfo characterInfo;
            // The glyph must already be in the font texture, which the calls to
            // RequestCharactersInTexture in Awake and Update provide.
            font.GetCharacterInfo(str[i], out characterInfo);
            vertices[4 * i] = cursor + new Vector3(characterInfo.minX, characterInfo.maxY, 0);  //位置：cursor表示当前点的位置（如第一个字符串的位置从0，所以在{0，0,0}开始计算），加上相应的定点偏移
            vertices[4 * i + 1] = cursor + new Vector3(characterInfo.maxX, characterInfo.maxY, 0);
            vertices[4 * i + 2] = cursor + new Vector3(characterInfo.maxX, characterInfo.minY, 0);
            vertices[4 * i + 3] = cursor + new Vector3(characterInfo.minX, characterInfo.minY, 0);

            uv[4 * i] = characterInfo.uvTopLeft;
            uv[4 * i + 1] = characterInfo.uvTopRight;
            uv[4 * i + 2] = characterInfo.uvBottomRight;
            uv[4 * i + 3] = characterInfo.uvBottomLeft;

            // For i = 2 the indices are 8,9,10 and 8,10,11: top-left, top-right, bottom-right,
            // then top-left, bottom-right, bottom-left. Both triangles wind clockwise when viewed
            // from the front, which Unity renders as front faces.
            triangles[6 * i] = 4 * i;   //以1234组成2个三角形 1（0）24 13（3）4（2）
            triangles[6 * i + 1] = 4 * i + 1;
            triangles[6 * i + 2] = 4 * i + 2;
            triangles[6 * i + 3] = 4 * i;
            triangles[6 * i + 4] = 4 * i + 2;
            triangles[6 * i + 5] = 4 * i + 3;

            // There is no wrapping, so newlines only advance the cursor like any other glyph. For
            // example, an advance of 9 starts the next glyph 9 units further along x.
            cursor += new Vector3(characterInfo.advance, 0, 0);  //每个点的偏移
        }
        // Vertices must be assigned before triangles, because Unity checks triangle indices
        // against the current vertex count.
        mesh.vertices = vertices;   //向Mesh赋 字符串顶点个数str.Length * 4个
        mesh.triangles = triangles;  //向mesh赋值 由顶点构成三角面 str.Length * 2个
        mesh.uv = uv;    //uv个数和顶点数保持一致 为str.Length * 4个
    }
    void Awake()
    {
        // Size 16 sets the point size at which glyphs are rasterised, and that size sets the glyph
        // metrics and the quad sizes.
        font = Font.CreateDynamicFontFromOSFont("font2", 16);  //得到需要的字体，必须是Font类型的
        // The handler is subscribed before the first request, so a texture rebuild caused by that
        // request is still caught.
        Font.textureRebuilt += OnFontTextureRebuilt;
        font.RequestCharactersInTexture(str);   //加载字体

        mesh = new Mesh();    //新建Mesh网格
        GetComponent<MeshFilter>().mesh = mesh;   //向MeshFilter 赋 Mesh
        // The font material samples the font texture, which is the atlas the per-glyph UVs point
        // into.
        GetComponent<MeshRenderer>().material = font.material;  //赋字体材质
        RebuildMesh();  //重新创建Mesh网格
    }

    void Update()
    {
        // Repeating the request each frame keeps these characters in the dynamic texture. If a
        // request forces a texture rebuild, textureRebuilt fires and the mesh is rebuilt with it.
        font.RequestCharactersInTexture(str);

    }
    void OnDestroy()
    {
        // The static event would otherwise keep calling this component after it is destroyed.
        Font.textureRebuilt -= OnFontTextureRebuilt;
    }

}
