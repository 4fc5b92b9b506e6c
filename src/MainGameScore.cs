/*
 * Keeps an integer score that starts at zero on MainGame_Start or InitScore and grows by one on
 * each AddScore; every change is written to the label as SCORE:, the number and 回.
 */
using UnityEngine;

public class MainGameScore : MainGameBaseBehaviour {
    [SerializeField]
    private UILabel _label = null;

    private int _score = 0;

    protected override void MainGame_Start(){
        _score = 0;
        SetScore(_score);
        SetActivation = true;
    }

    protected override void MainGame_Update(){
    }

    public void InitScore(){
        _score = 0;
        SetScore(_score);
    }

    public int GetScore(){
        return _score;
    }

    public void AddScore(){
        _score++;
        SetScore(_score);
    }

    private void SetScore(int socre){
        _label.text = "SCORE:" + socre + "回";
    }

}
