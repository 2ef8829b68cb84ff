/*
 * Named sound event identifiers, each with an explicit integer value, grouped into numbered
 * blocks: general UI and gameplay actions from 0 to 22, then main button, popup, location,
 * selling, per-part crafting, platform, car craft, counters, unit and idle sounds from 50 upward.
 * Because every value is written out, adding or reordering members does not renumber existing
 * ones.
 */
namespace Assets.Scripts {
    enum SoundEvent {
        unactiveClick = 0,
        buttonClick = 1,
        sticker = 2,
        startChime = 3,
        ambient = 4,

        /// <summary>
        /// No member has the value 15, so this run jumps from finishCustomize (14) to moveToStorage
        /// (16).
        /// </summary>
        clickCraft = 5,
        selectCarDetail = 6,
        deselectCarDetail = 7,
        startCraft = 8,
        upgrade = 9,
        buy = 10,
        scrollWheelTick = 11,
        applyCustom = 12,
        applyColor = 13,
        finishCustomize = 14,
        moveToStorage = 16,
        hireManager = 17,
        hireUnit = 18,
        carUnlock = 19,
        collectionReward = 20,
        questComplete = 21,
        questFail = 22,

        emmiterMainButton = 50,
        clickMainButton = 100,
        upgradeMainButton = 101,

        popupShow = 110,
        popupHide = 111,

        locationUpgrade = 120,

        sellDetail = 130,
        sellCar = 131,
        timer = 132,

        /// <summary>
        /// Each crafting part uses its own block of ten, with idle, stop and progress at offsets 0,
        /// 1 and 2: body from 140, chassis from 150 and engine from 160.
        /// </summary>
        bodyCraftIdle = 140,
        bodyCraftStop = 141,
        bodyCraftProgress = 142,

        chassiCraftIdle = 150,
        chassiCraftStop = 151,
        chassiCraftProgress = 152,
        
        engineCraftIdle = 160,
        engineCraftStop = 161,
        engineCraftProgress = 162,
       
        platformHide = 170,
        platformShow = 171,
        platformRotate = 172,

        carCraftProgress = 180,
        carCraftFinish = 181,

        moneyIncrement = 190,
        moneyDecrement = 191,

        detailsIncrement = 192,
        detailsDecrement = 193,

        unitFire = 200,

        /// <summary>
        /// Idle variants for player, unit and manager take the first three values of their own
        /// hundred: 300, 400 and 500.
        /// </summary>
        playerIdle1 = 300,
        playerIdle2 = 301,
        playerIdle3 = 302,

        unitIdle1 = 400,
        unitIdle2 = 401,
        unitIdle3 = 402,

        managerIdle1 = 500,
        managerIdle2 = 501,
        managerIdle3 = 502,

        unitWorkplace = 600,
    }
}
