// Revenue collections: what each receipt account collected over the period.
$(function () {
    $('#collectionsForm').on('submit', function (e) {
        e.preventDefault();
        gl.run(gl.api('GET', '/reports/revenue-collections' + gl.query(this)), function (rows) {
            $('#gl-message').attr('class', '').text('');
            var $body = $('#collectionsBody').empty();
            rows.forEach(function (r) {
                $body.append($('<tr>').append($('<td>').text(r.name), $('<td>').text(r.kind), $('<td class="text-end">').text(r.count), $('<td class="text-end">').text(gl.money(r.total))));
            });
            $('#collectionsTotal').text(gl.money(rows.reduce(function (sum, r) { return sum + r.total; }, 0)));
        });
    }).trigger('submit');
});
