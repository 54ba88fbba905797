/*
 * Switches among this object's child weapons with the mouse wheel, starting from the weapon saved
 * in DataManager. Update wraps the index past either end, and any change starts SwitchWeapon.
 * SwitchWeapon plays the switch animation, waits 0.4 s, then enables only the child at
 * selectedWeapon. The wait flag blocks input while a switch runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponSwitcher : MonoBehaviour {

    public int selectedWeapon;

    Animator animator;

    int previousSelectedWeapon;

    bool wait = false;

    void Start()
    {
        animator = GetComponent<Animator>();
        selectedWeapon = DataManager.instance.SelectedWeapon;
        SelectWeapon();
    }

    void Update()
    {
        if (wait)
            return;

        previousSelectedWeapon = selectedWeapon;

        if(Input.GetAxis("Mouse ScrollWheel") > 0f) // Next Gun
        {
            // With three children, scrolling up from 2 wraps to 0, and scrolling down from 0 wraps
            // to 2.
            if(selectedWeapon >= ( transform.childCount - 1))
            {
                selectedWeapon = 0;
            }
            else
            {
                selectedWeapon++;
            }
        }

        if(Input.GetAxis("Mouse ScrollWheel") < 0f) // Previous Gun
        {
            if(selectedWeapon <= 0)
            {
                selectedWeapon = transform.childCount - 1;
            }
            else
            {
                selectedWeapon--;
            }
        }

        if(previousSelectedWeapon != selectedWeapon)
        {
            SelectWeapon();           
        }
    }

    void SelectWeapon()
    {
        StartCoroutine(SwitchWeapon());
    }

    IEnumerator SwitchWeapon()
    {
        wait = true;

        animator.SetTrigger("switch");
        yield return new WaitForSeconds(0.4f);

        int i = 0;
        foreach (Transform weapon in transform)
        {
            if (i == selectedWeapon)
            {
                weapon.gameObject.SetActive(true);
            }
            else
            {
                weapon.gameObject.SetActive(false);
            }

            i++;
        }

        wait = false;
    }
}
