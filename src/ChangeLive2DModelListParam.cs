//宿舍Live2D模型列表改变参数
public class ChangeLive2DModelListParam
{
}

//摄像机模式改变参数
public class ChangeCameraModeParam
{
    public ECameraMode cameraMode;
    public bool save;
}
