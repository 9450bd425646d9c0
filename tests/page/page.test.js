// The settings page, as the build leaves it beside Pixelizer, run in jsdom: the messages it sends
// FormMain, updateSettings and pollRangers.
const test = require('node:test');
const assert = require('node:assert');
const path = require('node:path');
const { JSDOM } = require('jsdom');

const page = path.join(__dirname, '../../src/bin/Debug/net48/html/index.html');

// Every message FormMain listens for
const names = ['changeRemoveBackground', 'changeGlobalSelect', 'changeThreshold', 'changeBlur', 'changeBlurPasses',
    'changeHue', 'changeSaturation', 'changeBrightness', 'changeContrast', 'changeGamma', 'changeHighlight',
    'changeHighlightThreshold', 'changeHighlightIntensity', 'changeHighlightColour', 'changeColours',
    'changeDitherStrength', 'loadPalette', 'savePalette', 'clearPalette', 'changeResize', 'changeMaintainAspectRatio',
    'changeResizeWidth', 'changeResizeHeight', 'changePixelationH', 'changePixelationV', 'changeOutline',
    'changeOutlineEdges', 'changeInThreshold', 'changeOutThreshold', 'changeOutlineColour', 'changeOutlineThickness',
    'clearSettings', 'saveSettings', 'loadSettings'];

// The page once loaded, with each message it sends recorded as "name value"
async function load() {
    const dom = await JSDOM.fromFile(page, { runScripts: 'dangerously', resources: 'usable' });
    await new Promise(resolve => dom.window.addEventListener('load', resolve));
    // jQuery runs the page's ready handler first
    await new Promise(resolve => dom.window.$(resolve));
    const sent = [];
    for (const name of names)
        dom.window.document.addEventListener(name, e => sent.push(e.type + ' ' + e.data));
    return { window: dom.window, document: dom.window.document, sent };
}

// A person's use of each control: the messages that follow
function useEach(window, elements) {
    for (const element of elements) {
        if (element.type === 'range' || element.type === 'color') {
            element.value = element.type === 'range' ? element.max : '#0a141e';
            element.dispatchEvent(new window.Event('change'));
        } else {
            element.click();
        }
    }
}

test('every control sends its message once the form is enabled', async () => {
    const { window, document, sent } = await load();
    const controls = document.querySelectorAll('[data-msg]');
    // A disabled range cannot be moved; a disabled checkbox or button cannot be clicked
    useEach(window, document.querySelectorAll('#form input[type=checkbox], #form button'));
    assert.deepStrictEqual(sent, []);

    // As FormMain does on Open
    document.getElementById('form').disabled = false;
    document.getElementById('form').classList.remove('disabled');
    useEach(window, controls);

    assert.deepStrictEqual(sent.map(m => m.split(' ')[0]).sort(), names.slice().sort());
    for (const message of sent) {
        const [name, value] = message.split(' ');
        const control = document.querySelector('[data-msg=' + name + ']');
        const wanted = { checkbox: /^(true|false)$/, range: /^\d+$/, color: /^30,20,10$/, button: /^$/ }[control.type];
        assert.match(value, wanted, message);
    }
});

test('updateSettings sets every control from FormMain and sends nothing', async () => {
    const { window, document, sent } = await load();
    window.updateSettings({
        highlight: true, highlightColour: '255 0 16', highlightIntensity: 70, highlightThreshold: 200, blur: true,
        blurPasses: 3, hue: 10, saturation: 20, brightness: 30, contrast: 40, gamma: 60, removeBackground: false,
        removeGlobal: true, removeThreshold: 0.08, colours: 12, ditherStrength: 0, pixelH: 8, pixelV: 6,
        maintainAspectRatio: false, resizeImage: true, resizeWidth: 300, resizeHeight: 200, outline: true,
        outlineColour: '1 2 3', outlineAlphaIn: 100, outlineAlphaOut: 5, outlineEdges: true, outlineThickness: 2
    });

    const value = key => document.querySelector('[data-key=' + key + ']');
    assert.deepStrictEqual(sent, []);
    assert.strictEqual(value('removeThreshold').value, '8');
    assert.strictEqual(value('removeThreshold').nextElementSibling.textContent, '8');
    assert.strictEqual(value('highlightColour').value, '#ff0010');
    assert.strictEqual(value('outlineColour').value, '#010203');
    assert.strictEqual(value('removeBackground').checked, false);
    assert.strictEqual(value('outlineEdges').checked, true);
    assert.strictEqual(document.getElementById('rangePixelationH').value, '8');
    assert.strictEqual(document.getElementById('rangeWidth').value, '300');
});

test('pollRangers sends the ranges that changed, unless ignoreEvents', async () => {
    const { window, sent } = await load();
    window.eval("ignoreEvents = true; $('#rangeColours').val(6); pollRangers(); ignoreEvents = false;");
    assert.deepStrictEqual(sent, []);

    window.eval("$('#rangeColours').val(8); pollRangers();");
    assert.deepStrictEqual(sent, ['changeColours 8']);
    assert.strictEqual(window.document.getElementById('rangeColours').nextElementSibling.textContent, '8');
});
