/*
 * Confirming requests free coins and hides at once. A positive reward is later saved to LocalDB,
 * refreshed on car selection and toasted.
 */
using UnityEngine;

public class NotEnoughGoldDlg : ConfirmDlg {
    public override void ShowOn(GameObject parent) {
        base.ShowOn(parent);
    }

    protected override void OnConfirm() {
        Global.getFreeCoin(delegate(int gold){
            if(gold>0){
                LocalDB.gold += gold;
                LocalDB.save();
                SelectCarDlg.Instance.RefreshGold();
                RiseSdk.Instance.Toast("You have got $"+gold+".");
            }
        });
        Hide();
    }
}
